/*
 * Loads templates from disk into the template storage and answers queries about them. The
 * constructor resolves every folder path once. InitAsync then creates the user and external
 * folders and loads user templates, external preset collections and the default categories, adding
 * the external collections to the external category. Query methods filter the storage's current
 * contents on each call, so they reflect later additions without caching. Membership collections
 * are loaded separately by ReloadXMembershipAsync and are limited to folders of installed assets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using Common.Web.Interfaces;
using TalleLin.Core.Templates.Deserializing;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;
using TalleLin.Core.Templates.Factories;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.Core.Templates.Models;
using TalleLin.Core.Templates.Storages;
using Common.ImageProcessing.Base.Edits;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Loggers;
using Common.Infrastructure.Logics.Loggers;

namespace TalleLin.Core.Templates.UserTemplates;

/// <summary>
///     Class for work with user templates.
/// </summary>
internal class PresetsProvider : IPresetsProvider
{
    private readonly IPresetSaver _templateSaver;
    private readonly ITemplatesDeserializer _templatesDeserializer;
    private readonly IImageComposerStorage _composerStorage;
    private readonly IFileSystem _fileSystemApi;
    private readonly INewTemplateStorage _templateStorage;
    private readonly string _userTemplatesFolderPath;
    private readonly ITemplateReporter _templateReporter;
    private readonly IPathsProvider _pathsProvider;
    private readonly string _legacyTemplatesFolderPath;
    private readonly string _templatePattern;
    private readonly IPerformanceLogger _logger;
    /// <summary>
    /// Set by InitAsync and null before it runs.
    /// </summary>
    private IDirectoryInfo _templatesFolder;
    private readonly string _defaultTemplateCollectionsFolderPath;
    private readonly string _marketplaceTemplateFolderPath;
    private readonly string _externalPresetsFolderPath;
    private readonly string _xMembershipTemplatesFolderPath;
    private readonly string _defaultCategoriesConfigFilePath;
    private readonly IExtensionsManager _extensionsManager;
    /// <summary>
    /// Set by InitAsync and null before it runs.
    /// </summary>
    private IFileInfo _categoriesConfigFile;

    /// <summary>
    ///     Initializes a new instance of the <see cref="PresetsProvider" /> class.
    /// </summary>
    /// <param name="templateSaver">Presets saver.</param>
    /// <param name="templatesDeserializer">Template deserializer.</param>
    /// <param name="fileSystemApi">File system api.</param>
    /// <param name="pathsProvider">Paths provider.</param>
    /// <param name="appSettings">App settings.</param>
    /// <param name="composerStorage">Composer storage.</param>
    /// <param name="templateStorage"> Template storage.</param>
    /// <param name="templateReporter">Template reporter.</param>
    /// <param name="extensionsManager">Extensions manager.</param>
    public PresetsProvider(
        IPresetSaver templateSaver,
        ITemplatesDeserializer templatesDeserializer,
        IFileSystem fileSystemApi,
        IPathsProvider pathsProvider,
        IAppSettings appSettings,
        IImageComposerStorage composerStorage,
        INewTemplateStorage templateStorage,
        ITemplateReporter templateReporter,
        IExtensionsManager extensionsManager)
    {
        _templateSaver = templateSaver;
        _templatesDeserializer = templatesDeserializer;
        _fileSystemApi = fileSystemApi;
        _templateStorage = templateStorage;
        _extensionsManager = extensionsManager;
        _pathsProvider = pathsProvider;
        _composerStorage = composerStorage;
        // Paths are read once here, so a later change in the paths provider is not seen by
        // InitAsync or by the membership load.
        _defaultTemplateCollectionsFolderPath = pathsProvider.GetTemplatesCollectionsFolderPath();
        _marketplaceTemplateFolderPath = pathsProvider.GetTemplatesMarketplaceFolderPath();
        _externalPresetsFolderPath = pathsProvider.GetExternalPresetsFolderPath();
        _xMembershipTemplatesFolderPath = pathsProvider.GetXMembershipTemplatesFolderPath();
        _legacyTemplatesFolderPath = pathsProvider.GetLegacyTemplatesFolderPath();
        _defaultCategoriesConfigFilePath = pathsProvider.GetDefaultCategoriesConfigFilePath();
        // Search pattern for template folders; for example, a TemplateExtension of .abc gives
        // *.abc, which matches folder names ending in .abc.
        _templatePattern = $"*{appSettings.TemplateExtension}";
        _userTemplatesFolderPath = pathsProvider.GetUserTemplatesFolderPath();
        _templateReporter = templateReporter;
        _logger = LoggersFactory.CreatePerformanceLogger();
    }

    /// <inheritdoc />
    public string TemplateCollectionsFolderPath => _defaultTemplateCollectionsFolderPath;

    /// <inheritdoc />
    public IReadOnlyCollection<ICategoryConfig> CategoriesCollection => _templatesDeserializer.CategoriesCollection;

    /// <inheritdoc />
    public async Task InitAsync()
    {
        using (_logger.WithMessage("User presets loading"))
        {
            // CreateDirectory also returns the folder when it already exists, so the first run and
            // later runs take the same path.
            _templatesFolder = _fileSystemApi.Directory.CreateDirectory(_userTemplatesFolderPath);
            _categoriesConfigFile = _fileSystemApi.FileInfo.New(_defaultCategoriesConfigFilePath);
            var externalsDir = _fileSystemApi.Directory.CreateDirectory(_externalPresetsFolderPath);

            // Each user template is a directory whose name matches the extension pattern, and the
            // deserializer reads each one.
            var userTemplatesTask = _templatesFolder
                .EnumerateDirectories(_templatePattern)
                .ToAsyncEnumerable(dir => _templatesDeserializer.GetUserTemplateAsync(dir))
                .ToArrayAsync();

            // External presets sit two levels deep: each top folder groups collections, and each
            // of its subfolders is read as one collection.
            var externalPresetsTask = externalsDir.EnumerateDirectories()
                .SelectMany(collectionDir => collectionDir.EnumerateDirectories())
                .ToAsyncEnumerable(dir => _templatesDeserializer.GetTemplateCollectionAsync(dir, 0))
                .ToArrayAsync();

            // All three loads are started before any is awaited, so their work can overlap.
            var defaultTemplatesTask = _templatesDeserializer
                .CreateCategoriesAsync(_defaultTemplateCollectionsFolderPath, _categoriesConfigFile)
                .ToArrayAsync();

            // These two results are awaited only for completion; here, only the external
            // collections are attached to a category.
            await userTemplatesTask.FreeContext();
            await defaultTemplatesTask.FreeContext();
            var externalPresets = await externalPresetsTask.FreeContext();
            // The collections are added to the storage's external category only after all three
            // loads have finished.
            GetExternalCategory().AddChildren(externalPresets);
        }
    }

    /// <inheritdoc />
    public IEnumerable<INewTemplateCategoryModel> GetAllCategories() => _templateStorage.GetAllCategories();

    /// <inheritdoc />
    public IEnumerable<INewPresetModel> GetTemplatesByTemplateType(PresetType type) =>
        _templateStorage.GetAllTemplates().Where(x => x.GetIs(type));

    /// <inheritdoc />
    public IReadOnlyCollection<INewTemplateCollectionModel> GetExternalCollections() =>
        _templateStorage.GetAllCollections().Where(x => x.Children.Any(y => y.GetIs(PresetType.External))).ToArray();

    /// <inheritdoc />
    public IReadOnlyCollection<INewPresetModel> GetFavoriteTemplates() =>
        _templateStorage.GetAllTemplates().Where(x => x.IsFavorite).ToArray();

    /// <inheritdoc />
    public IReadOnlyCollection<INewPresetModel> GetUserTemplates() =>
        _templateStorage.GetAllTemplates().Where(x => x.GetIs(PresetType.User)).ToArray();

    /// <inheritdoc />
    public IReadOnlyCollection<INewPresetModel> GetLegacyTemplates() =>
        _templateStorage.GetAllTemplates().Where(x => x.GetIs(PresetType.Legacy)).ToArray();

    /// <inheritdoc />
    public bool GetIsAnyFavoriteTemplates() => _templateStorage.GetAllTemplates().Any(x => x.IsFavorite);

    /// <inheritdoc />
    public bool GetIsAnyXMembershipTemplates() =>
        _templateStorage.GetAllTemplates().Any(x => x.GetIs(PresetType.XMembership));

    /// <inheritdoc />
    public bool GetIsAnyUserTemplates() => _templateStorage.GetAllTemplates().Any(x => x.GetIs(PresetType.User));

    /// <inheritdoc />
    public bool GetIsAnyLegacyTemplates() => _templateStorage.GetAllTemplates().Any(x => x.GetIs(PresetType.Legacy));

    /// <inheritdoc />
    public INewPresetModel GetTemplateByGuid(string guid) => _templateStorage.GetTemplateByGuid(guid);

    /// <inheritdoc />
    public INewTemplateCollectionModel GetCollectionByGuid(string guid)
    {
        // The bool from TryGetCollection is ignored, so for an unknown guid the caller gets
        // whatever the out value holds.
        _templateStorage.TryGetCollection(guid, out var model);
        return model;
    }

    /// <inheritdoc />
    public INewTemplateCollectionModel GetCollectionByTemplate(INewPresetModel model) =>
        _templateStorage.GetAllCollections().FirstOrDefault(x => x.Children.Contains(model));

    /// <inheritdoc />
    public IEnumerable<INewTemplateCollectionModel> GetXMembershipCollections() =>
        _templateStorage.GetAllCollections().Where(x => x.Children.Any(y => y.GetIs(PresetType.XMembership)))
            .ToArray();

    /// <inheritdoc />
    public INewTemplateCategoryModel GetXMembershipCategory() => _templateStorage.GetXMembershipCategory();

    /// <inheritdoc />
    public INewTemplateCategoryModel GetExternalCategory() => _templateStorage.GetExternalCategory();

    public INewTemplateCategoryModel GetMarketplaceCategory() => _templateStorage.GetMarketplaceCategory();

    /// <inheritdoc />
    public void CreateTemplate(string name) => _templateSaver.SaveUserTemplate(name);

    /// <inheritdoc />
    public PresetInfo GetCurrentPresetInfo()
    {
        if (_composerStorage.CurrentImageComposer is not { } imageComposer)
        {
            // Without a current composer there is nothing to read, so the default PresetInfo is
            // returned.
            return default;
        }

        return imageComposer.GetPresetInfo();
    }

    public async Task ReloadXMembershipAsync()
    {
        var membershipTemplates = await GetMembershipTemplates().FreeContext();
        // Runs the membership scan again and adds the resulting collections to the membership
        // category.
        GetXMembershipCategory().AddChildren(membershipTemplates);
    }

    public async Task<INewPresetModel> CreateUserTemplateModelAsync(IDirectoryInfo directoryInfo)
    {
        // Loads a template from a directory without notifying the reporter, unlike the overload
        // that takes a path.
        return await _templatesDeserializer.GetUserTemplateAsync(directoryInfo);
    }

    public async Task<INewPresetModel> CreateUserTemplateModelAsync(string pathToPreset)
    {
        // The path is joined to the user templates folder, which is fetched anew from the paths
        // provider; by Path.Combine rules, a rooted pathToPreset replaces the folder part.
        var directory = new DirectoryInfoWrapper(_fileSystemApi, new DirectoryInfo(Path.Combine(_pathsProvider.GetUserTemplatesFolderPath(), pathToPreset)));
        var template = await _templatesDeserializer.GetUserTemplateAsync(directory);
        // The reporter is told of the created template, and the null check lets the provider work
        // without a reporter.
        _templateReporter?.RaiseUserTemplateCreated(template);
        return template;
    }

    /// <summary>
    /// Only builds the collections; ReloadXMembershipAsync is what attaches them to the category.
    /// </summary>
    private ValueTask<INewTemplateCollectionModel[]> GetMembershipTemplates()
    {
        // A null installed list becomes empty, and then no membership folder is selected.
        var assetsInstalled = _extensionsManager.AssetsInstalledList.OrEmptyIfNull().Select(x => x.Value).ToList();

        // The folder is created if missing so that enumerating it cannot fail on the first run.
        // Only top folders named by a GUID that is in the installed list are read, and each of
        // their subfolders becomes one collection. Example: of folders X (installed GUID) and Y
        // (not installed), only the subfolders of X are loaded.
        return _fileSystemApi.Directory
            .CreateDirectory(_xMembershipTemplatesFolderPath)
            .EnumerateDirectories()
            .Where(x => x.Name.IsGuid() && assetsInstalled.Contains(x.Name))
            .SelectMany(collectionDir => collectionDir.EnumerateDirectories())
            .ToAsyncEnumerable(dir => _templatesDeserializer.GetTemplateCollectionAsync(dir, 0))
            .ToArrayAsync();
    }
}
