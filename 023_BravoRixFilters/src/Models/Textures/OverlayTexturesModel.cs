/*
 * Supplies the overlay variant of the shared texture model. Custom textures live in the resources
 * provider's custom directory, and the chosen file path is stored under the custom overlay texture
 * setting. Custom ResourceInfo entries are tagged with that directory's name as their category.
 * Both default preview folder paths are empty strings.
 */
using System.IO;
using Common.Core.DataModels;
using Common.Core.Storages.Files;
using Common.Settings;
using Common.Web.Interfaces;
using FenteNo.Filters.Models.Effects;
using System.IO.Abstractions;

namespace BravoRix.Filters.Models.Textures
{
    public class OverlayTexturesModel : TexturesModel
    {
        private readonly string _customResourcePath;
        private readonly string _customCategory;

        public OverlayTexturesModel(
            ITextureDataModel datamodel,
            ICommonSettings settings,
            IResourcesProvider resourcesProvider,
            IExtensionsManager extensionsManager,
            IFileSystem fileSystem)
            : base(datamodel, settings, resourcesProvider, extensionsManager, fileSystem)
        {
            _customResourcePath = resourcesProvider.GetCustomResourcesDirectoryPath();
            // The category is the last segment of the custom path: textures\Custom gives Custom.
            // It is read once, so a later change to the provider's path is not reflected here.
            _customCategory = new DirectoryInfo(_customResourcePath).Name;
        }

        public override void SaveToSettings(string pathToFile)
        {
            Settings.SetCustomOverlayTexture(pathToFile);
        }

        public override string GetCustomTextureFilePath()
        {
            return Settings.GetCustomOverlayTexture();
        }

        public override ResourceInfo CreateCustomResourceInfo(string pathToFile)
        {
            return new ResourceInfo(pathToFile, _customCategory);
        }

        public override string GetDefaultPreviewFolderPath()
        {
            return string.Empty;
        }

        public override string GetDefaultSelectedPreviewFolderPath()
        {
            return string.Empty;
        }

        public override string GetCustomTextureFolderPath()
        {
            return _customResourcePath;
        }
    }
}
