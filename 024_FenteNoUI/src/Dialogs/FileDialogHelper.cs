using System;
using System.Linq;
using System.Windows.Forms;
using DialogResult = Common.Infrastructure.Enums.Dialogs.DialogResult;

namespace FenteNo.UI.Dialogs
{
    /// <summary>
    /// Builds the Windows file dialogs the program opens. A filter is either a whole file-dialog
    /// filter ("Label|*.a;*.b") or a bare list of extensions ("jpg", ".jpg;.png", "*.cube"),
    /// which becomes one entry whose label is its patterns.
    /// </summary>
    public static class FileDialogHelper
    {
        private const string AllFilesFilter = "All files|*.*";
        private const string TexturesFilter = "Images|*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff";
        private const string ImagesFilter = "Images|*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.dng";
        private const string LutFilter = "LUT files|*.cube;*.3dl";

        public static SaveFileDialog CreateSaveFileDialog(string filter, string initialFileName, string initialDirectory)
        {
            var dialog = new SaveFileDialog
            {
                Filter = ToFilter(filter),
                FileName = initialFileName ?? string.Empty,
                AddExtension = true,
                OverwritePrompt = true,
            };
            if (!string.IsNullOrEmpty(initialDirectory))
            {
                dialog.InitialDirectory = initialDirectory;
            }

            return dialog;
        }

        public static OpenFileDialog CreateLoadDialog(string filter) => CreateOpenDialog(ToFilter(filter), false);

        public static OpenFileDialog CreateOpenFileDialog(string fileExtension) => CreateOpenDialog(ToFilter(fileExtension), false);

        /// <summary>
        /// Textures are plain raster images; other images may also be DNG files.
        /// </summary>
        public static OpenFileDialog CreateOpenFileDialog(bool isTexture) => CreateOpenDialog(isTexture ? TexturesFilter : ImagesFilter, false);

        /// <summary>
        /// The image types, with any other file as an additional choice.
        /// </summary>
        public static OpenFileDialog CreateOpenFileDialogWithAdditionalExtensions() => CreateOpenDialog(ImagesFilter + "|" + AllFilesFilter, true);

        public static OpenFileDialog CreateMultiFileDialog(string fileExtension) => CreateOpenDialog(ToFilter(fileExtension), true);

        public static OpenFileDialog CreateMultiOpenFileDialog(string extensionFilter) => CreateOpenDialog(ToFilter(extensionFilter), true);

        public static OpenFileDialog CreateLutFileDialog() => CreateOpenDialog(LutFilter, true);

        /// <summary>
        /// One filter entry for all the extensions: "Name|*.a;*.b", named by its patterns when the
        /// description is empty; no extensions let every file through.
        /// </summary>
        public static string GetMultiExtensionsFilter(string description, IEnumerable<string> extensions)
        {
            string joined = string.Join(";", extensions ?? Enumerable.Empty<string>());
            if (string.IsNullOrWhiteSpace(joined))
            {
                return AllFilesFilter;
            }

            string patterns = ToFilter(joined).Split('|')[0];
            return (string.IsNullOrEmpty(description) ? patterns : description) + "|" + patterns;
        }

        /// <summary>
        /// A whole filter is kept as it is; a list of extensions becomes "*.a;*.b|*.a;*.b"; no
        /// filter at all lets every file through.
        /// </summary>
        internal static string ToFilter(string filterOrExtensions)
        {
            if (string.IsNullOrWhiteSpace(filterOrExtensions))
            {
                return AllFilesFilter;
            }

            if (filterOrExtensions.Contains('|'))
            {
                return filterOrExtensions;
            }

            string patterns = string.Join(";", filterOrExtensions
                .Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(extension => extension.StartsWith("*", StringComparison.Ordinal) ? extension : "*." + extension.TrimStart('.')));
            return patterns + "|" + patterns;
        }

        /// <summary>
        /// A file dialog answers OK or Cancel; the other Windows answers are kept where the
        /// program's result has them, and count as Cancel otherwise.
        /// </summary>
        internal static DialogResult ToDialogResult(System.Windows.Forms.DialogResult result) => result switch
        {
            System.Windows.Forms.DialogResult.OK => DialogResult.Ok,
            System.Windows.Forms.DialogResult.Yes => DialogResult.Yes,
            System.Windows.Forms.DialogResult.No => DialogResult.No,
            System.Windows.Forms.DialogResult.None => DialogResult.None,
            _ => DialogResult.Cancel,
        };

        private static OpenFileDialog CreateOpenDialog(string filter, bool isMultiselect)
        {
            return new OpenFileDialog
            {
                Filter = filter,
                Multiselect = isMultiselect,
                CheckFileExists = true,
            };
        }
    }
}
