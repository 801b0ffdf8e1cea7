using Common.Infrastructure.Logics.Loggers;
using System;
using System.IO;

namespace Common.Files.Helpers
{
    public static class FileSystemHelper
    {
        /// <summary>
        /// Creates the folder and any missing parents.
        /// </summary>
        public static void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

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

        /// <summary>
        /// Copies the file into the folder: over a file of the same name when told to overwrite,
        /// else under a free name ("name (1)") when its own is taken; returns the copy's path, or
        /// empty text when it could not be copied.
        /// </summary>
        public static string CopyFile(string sourceFile, string destinationFolder, bool overwrite = false)
        {
            try
            {
                Directory.CreateDirectory(destinationFolder);
                string name = Path.GetFileNameWithoutExtension(sourceFile);
                string extension = Path.GetExtension(sourceFile);
                string destination = Path.Combine(destinationFolder, name + extension);
                for (int number = 1; !overwrite && File.Exists(destination); number++)
                {
                    destination = Path.Combine(destinationFolder, $"{name} ({number}){extension}");
                }

                File.Copy(sourceFile, destination, overwrite);
                return destination;
            }
            catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or ArgumentException)
            {
                Log.Warning(exception);
                return string.Empty;
            }
        }

        /// <summary>
        /// Deletes the file; a file that cannot be deleted is left and the failure logged.
        /// </summary>
        public static void DeleteFile(string file)
        {
            try
            {
                File.Delete(file);
            }
            catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or ArgumentException)
            {
                Log.Warning(exception);
            }
        }
    }
}
