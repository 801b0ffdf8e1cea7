/*
 * Lets the user pick a custom texture file and works out where its copy should go. It also builds
 * file-dialog filter strings from the provider's supported extensions. TryLoadCustomTexture opens
 * a load dialog, joins the chosen file's name onto the custom resources directory and passes that
 * path through the path validator, which sets the output path.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.Storages.Files;
using Common.Files.Helpers;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Enums.Dialogs;
using Common.Core.Interfaces;

namespace BravoRix.Filters.Models.Textures
{
    public class TextureLoader
    {
        private readonly IDialogCreator _dialogCreator;
        private readonly IResourcesProvider _resourcesProvider;
        private readonly IPathValidator _pathValidator;

        public TextureLoader(
            IDialogCreator dialogCreator,
            IResourcesProvider resourcesProvider,
            IPathValidator pathValidator)
        {
            _dialogCreator = dialogCreator;
            _resourcesProvider = resourcesProvider;
            _pathValidator = pathValidator;
        }

        public bool TryLoadCustomTexture(string extensions, out string pathToSourceFile, out string pathToOutputFile)
        {
            var dialog = _dialogCreator.CreateLoadDialog(extensions);
            // Both outs start null. A cancelled dialog leaves them null; a failed validation keeps
            // the chosen source path and whatever output path the validator set.
            pathToSourceFile = null;
            pathToOutputFile = null;
            bool isValid = false;

            var result = dialog.ShowDialog();
            if (result == DialogResult.Ok)
            {
                pathToSourceFile = dialog.FileName;

                if (ValidateTextureSavePath(pathToSourceFile, out pathToOutputFile))
                {
                    isValid = true;
                }
            }

            return isValid;
        }

        public string GetAllSupportExtensions()
        {
            return ImageFileTypes.GetAllImagesExtensionsFilter();
        }

        public string GetTexturesExtensions()
        {
            var texturesExtensions = CreateFilesFilter(GetSupportedTextureExtensions());
            // The list fills both halves of a pipe-joined pair, the form file-dialog filters use
            // for label and pattern, so .png and .jpg give *.png;*.jpg|*.png;*.jpg.
            return texturesExtensions + "|" + texturesExtensions;
        }

        private bool ValidateTextureSavePath(string pathToSourceFile, out string pathToOutputFile)
        {
            var customResourcesDirectoryPath = _resourcesProvider.GetCustomResourcesDirectoryPath();
            var fileName = Path.GetFileName(pathToSourceFile);
            // Only the file name is kept, so C:\pics\sky.jpg becomes sky.jpg inside the custom
            // resources directory before validation.
            return _pathValidator.ValidatePath(Path.Combine(customResourcesDirectoryPath, fileName), out pathToOutputFile);
        }

        private IEnumerable<string> GetSupportedTextureExtensions()
        {
            return _resourcesProvider.GetSupportedTextureExtensions();
        }

        private static string CreateFilesFilter(IEnumerable<string> filesExtensions)
        {
            // Only an asterisk is prepended, so each extension must already carry its leading dot.
            IEnumerable<string> processedFilterList = filesExtensions.Select(x => "*" + x);
            return string.Join(";", processedFilterList);
        }
    }
}
