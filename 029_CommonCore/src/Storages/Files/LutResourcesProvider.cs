/*
 * Configures the base listing for LUT files. The custom, bought and membership folders come
 * straight from the paths provider, and the installed ones from a LUTs folder under the program's
 * resources. Unlike the camera profile and light providers, both pack folder getters return a
 * path, which callers can pass to the bought and membership listings.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Core.Storages.Files
{
    /// <summary>
    /// Lists colour lookup tables (.cube, .3dl): those installed with the program, the user's own,
    /// and those of bought and membership packs.
    /// </summary>
    public class LutResourcesProvider : BaseResourcesProvider
    {
        private const string PreinstallFolderName = "LUTs";

        /// <summary>
        /// Both extensions are matched ignoring case; other files in these folders are skipped.
        /// </summary>
        private static readonly string[] SupportedExtensions = { ".cube", ".3dl" };

        public LutResourcesProvider(IPathsProvider pathsProvider)
            : base(pathsProvider, new FileSystem())
        {
        }

        public override string GetPreinstallResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetAppResourcePath(), PreinstallFolderName);
        }

        public override string GetCustomResourcesDirectoryPath()
        {
            return PathsProvider.GetCustomLutsFolderPath();
        }

        public override string GetPurchasedResourcesDirectoryPath()
        {
            return PathsProvider.GetPurchasedLutsFolderPath();
        }

        public override string GetXMembershipResourcesDirectoryPath()
        {
            return PathsProvider.GetXMembershipLutsFolderPath();
        }

        public override IEnumerable<string> GetSupportedTextureExtensions()
        {
            return SupportedExtensions;
        }
    }
}
