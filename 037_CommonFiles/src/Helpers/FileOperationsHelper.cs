using System;
using System.IO;
using System.Linq;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Files.Helpers
{
    public static class FileOperationsHelper
    {
        /// <summary>
        /// Deletes the file, trying again after the delay (in milliseconds) while it is in use;
        /// true when the file is gone.
        /// </summary>
        public static bool TryDeleteFile(string filePath, int attempts, int delayMilliseconds)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    File.Delete(filePath);
                    return true;
                }
                catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
                {
                    if (attempt >= attempts)
                    {
                        Log.Warning(exception);
                        return false;
                    }

                    System.Threading.Thread.Sleep(delayMilliseconds);
                }
            }
        }

        /// <summary>
        /// Deletes the files directly in the folder whose extension is one of those given; a file
        /// that cannot be deleted is logged and left.
        /// </summary>
        public static void DeleteAllFilesByExtensions(string folderPath, string[] extensions)
        {
            if (!Directory.Exists(folderPath))
            {
                return;
            }

            foreach (string file in Directory.EnumerateFiles(folderPath)
                         .Where(file => extensions.Contains(Path.GetExtension(file), StringComparer.OrdinalIgnoreCase)))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
                {
                    Log.Warning(exception);
                }
            }
        }
    }
}
