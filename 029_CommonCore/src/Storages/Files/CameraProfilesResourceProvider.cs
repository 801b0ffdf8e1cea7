/*
 * Configures the base listing for DCP camera profiles: installed ones under the program's resource
 * folder and user ones under the settings folder. The bought and membership folder getters return
 * null, and the promo listing is empty.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Core.Storages.Files
{
    /// <summary>
    /// Lists the camera profiles (.dcp): those installed with the program and those the user added.
    /// </summary>
    public class CameraProfilesResourceProvider : BaseResourcesProvider
    {
        private const string PreinstallFolderName = "Camera Profiles";

        /// <summary>
        /// Same name as the installed folder; the two differ only by their base path.
        /// </summary>
        private const string CustomFolderName = "Camera Profiles";

        /// <summary>
        /// Matched ignoring case, so .DCP files count too.
        /// </summary>
        private static readonly string[] SupportedExtensions = { ".dcp" };

        public CameraProfilesResourceProvider(IPathsProvider pathsProvider)
            : base(pathsProvider, new FileSystem())
        {
        }

        public override string GetPreinstallResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetAppResourcePath(), PreinstallFolderName);
        }

        public override string GetCustomResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetAppSettingsFolder(), CustomFolderName);
        }

        public override IEnumerable<string> GetSupportedTextureExtensions()
        {
            return SupportedExtensions;
        }
    }
}
