namespace Common.Files.Helpers
{
    /// <summary>
    /// The image files that the program opens.
    /// </summary>
    public static class ImageFileTypes
    {
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".tif", ".tiff", ".bmp", ".gif", ".heic", ".heif", ".webp" };

        /// <summary>
        /// A file dialog filter of all of them, e.g. "Images|*.jpg;*.jpeg;...".
        /// </summary>
        public static string GetAllImagesExtensionsFilter() => "Images|" + string.Join(";", System.Array.ConvertAll(ImageExtensions, extension => "*" + extension));
    }
}
