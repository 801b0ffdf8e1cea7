/*
 * Configures the base listing for light textures in common image formats. Installed ones are
 * listed recursively under the program's resource folder, and user ones directly in a settings
 * subfolder. The bought and membership folder getters return null, and the promo listing is empty.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Core.Storages.Files
{
    /// <summary>
    /// Lists the light textures: those installed with the program and those the user added.
    /// </summary>
    public class LightResourcesProvider : BaseResourcesProvider
    {
        private const string PreinstallFolderName = "Light Textures";

        /// <summary>
        /// Custom files are listed only from the top of this folder, so each gets the category
        /// Custom Light Textures.
        /// </summary>
        private const string CustomFolderName = "Custom Light Textures";

        /// <summary>
        /// Compared against each file's extension ignoring case.
        /// </summary>
        private static readonly string[] SupportedExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".tif", ".tiff" };

        public LightResourcesProvider(IPathsProvider pathsProvider)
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
