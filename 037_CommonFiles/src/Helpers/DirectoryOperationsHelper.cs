using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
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

        /// <summary>
        /// The folder's files that match the pattern, without its subfolders'; none when the
        /// folder is missing or cannot be read, which is logged.
        /// </summary>
        public static string[] GetDirectoryFiles(string path, string searchPattern)
        {
            try
            {
                return Directory.GetFiles(path, searchPattern);
            }
            catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or ArgumentException)
            {
                Log.Warning(exception);
                return Array.Empty<string>();
            }
        }

        /// <summary>
        /// A hash of the folder's files (names, sizes and times of change), which changes when a
        /// file is added, removed or rewritten; null when the folder is missing or cannot be read.
        /// </summary>
        public static string GetDirectoryHash(string path)
        {
            try
            {
                var files = new DirectoryInfo(path).GetFiles("*", SearchOption.AllDirectories)
                    .OrderBy(file => file.FullName, StringComparer.Ordinal)
                    .Select(file => $"{Path.GetRelativePath(path, file.FullName)}|{file.Length}|{file.LastWriteTimeUtc.Ticks}");
                return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(string.Join("\n", files))));
            }
            catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or ArgumentException)
            {
                Log.Warning(exception);
                return null;
            }
        }

        /// <summary>
        /// The path itself when no folder is there, else the first free "path (N)", from 2 on.
        /// </summary>
        public static string NextAvailableDirectoryPath(string path)
        {
            string candidate = path;
            for (int number = 2; Directory.Exists(candidate); number++)
            {
                candidate = $"{path} ({number})";
            }

            return candidate;
        }

        /// <summary>
        /// Deletes the folder with all it holds; a folder that cannot be deleted is logged and
        /// left.
        /// </summary>
        public static void SafeDeleteDirectory(string path)
        {
            try
            {
                Directory.Delete(path, true);
            }
            catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or ArgumentException)
            {
                Log.Warning(exception);
            }
        }
    }
}
