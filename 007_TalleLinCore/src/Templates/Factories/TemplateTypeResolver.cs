/*
 * Classifies a template directory by which known folder its full path starts with. The folder
 * paths are read once in the constructor and cached, so later changes from the provider are not
 * seen. GetTypeByDirectory tests them in a fixed order, the first match wins, and anything else is
 * Default.
 */
using System;
using System.IO.Abstractions;
using Common.Infrastructure.ApplicationEnvironment;
using TalleLin.Core.Templates.Models;

namespace TalleLin.Core.Templates.Factories;

public class TemplateTypeResolver : ITemplateTypeResolver
{
    private readonly string _externalPresetsFolderPath;
    private readonly string _xMembershipTemplatesFolderPath;
    private readonly string _legacyTemplatesFolderPath;
    private readonly string _usersTemplatesFolderPath;
    private readonly string _temporaryTemplatesFolderPath;

    public TemplateTypeResolver(IPathsProvider pathsProvider, IFileSystem fileSystemApi)
    {
        _externalPresetsFolderPath = pathsProvider.GetExternalPresetsFolderPath();
        _xMembershipTemplatesFolderPath = pathsProvider.GetXMembershipTemplatesFolderPath();
        _legacyTemplatesFolderPath = pathsProvider.GetLegacyTemplatesFolderPath();
        _usersTemplatesFolderPath = pathsProvider.GetUserTemplatesFolderPath();
        // The folder name is the enum name, resolved to a full path against the current working
        // directory when the constructor runs.
        _temporaryTemplatesFolderPath = fileSystemApi.DirectoryInfo.New(PresetType.Temporary.ToString()).FullName;
    }

    public PresetType GetTypeByDirectory(IDirectoryInfo directoryInfo)
    {
        string fullName = directoryInfo.FullName;
        PresetType type;
        // Order matters here: if one folder lies inside another, the earlier check claims it.
        if (ContainsPath(fullName, _externalPresetsFolderPath))
        {
            type = PresetType.External;
        }
        else if (ContainsPath(fullName, _xMembershipTemplatesFolderPath))
        {
            type = PresetType.XMembership;
        }
        else if (ContainsPath(fullName, _legacyTemplatesFolderPath))
        {
            type = PresetType.Legacy;
        }
        else if (ContainsPath(fullName, _usersTemplatesFolderPath))
        {
            type = PresetType.User;
        }
        else if (ContainsPath(fullName, _temporaryTemplatesFolderPath))
        {
            type = PresetType.Temporary;
        }
        else
        {
            type = PresetType.Default;
        }

        return type;
    }

    /// <summary>
    /// This is a case-sensitive prefix test with no separator check, so any path whose text begins
    /// with partPath matches.
    /// </summary>
    private static bool ContainsPath(string fullPath, string partPath) =>
        fullPath.StartsWith(partPath, StringComparison.InvariantCulture);
}
