using System;
using System.IO;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Files.Helpers
{
    public static class DirectoryOperationsHelper
    {
        /// <summary>
        /// Creates the folder and any missing parents. Returns whether the folder exists
        /// afterwards; a folder that cannot be created is logged and gives false.
        /// </summary>
        public static bool CreateDirectory(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or ArgumentException or NotSupportedException)
            {
                Log.Warning(exception);
                return false;
            }
        }
    }
}
