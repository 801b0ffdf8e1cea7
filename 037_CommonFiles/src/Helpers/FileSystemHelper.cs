using System.IO;

namespace Common.Files.Helpers
{
    public static class FileSystemHelper
    {
        /// <summary>
        /// Copies the folder's files into the destination, which is created when missing, and its
        /// subfolders too when asked; files already there are overwritten. A missing source
        /// folder copies nothing.
        /// </summary>
        public static void DirectoryCopy(string sourceFolder, string destinationFolder, bool copySubFolders)
        {
            var source = new DirectoryInfo(sourceFolder);
            if (!source.Exists)
            {
                return;
            }

            Directory.CreateDirectory(destinationFolder);
            foreach (FileInfo file in source.GetFiles())
            {
                file.CopyTo(Path.Combine(destinationFolder, file.Name), true);
            }

            if (copySubFolders)
            {
                foreach (DirectoryInfo folder in source.GetDirectories())
                {
                    DirectoryCopy(folder.FullName, Path.Combine(destinationFolder, folder.Name), true);
                }
            }
        }
    }
}
