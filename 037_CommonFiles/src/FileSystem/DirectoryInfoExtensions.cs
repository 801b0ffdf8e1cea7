/*
 * Extension methods on the IDirectoryInfo abstraction that find an existing child file or folder
 * by name, move a folder under another while keeping its name, and remove empty folders. The
 * lookups return null instead of throwing for a null folder, an empty name or a missing entry. The
 * cleanup works bottom-up, so a folder that held only empty folders goes too, and it swallows only
 * IOException and UnauthorizedAccessException.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;

namespace Common.Files.FileSystem
{
    /// <summary>
    /// Finds a folder's existing files and subfolders by name, and removes empty folders without
    /// failing when the file system refuses.
    /// </summary>
    public static class DirectoryInfoExtensions
    {
        public static IFileInfo GetFile(this IDirectoryInfo directory, string fileName)
        {
            if (directory == null || string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            // The path is built and checked through the folder's own FileSystem, so the lookup
            // stays on the same IFileSystem as the folder; the result is null unless the file
            // exists when checked.
            IFileInfo file = directory.FileSystem.FileInfo.New(directory.FileSystem.Path.Combine(directory.FullName, fileName));
            return file.Exists ? file : null;
        }

        public static IDirectoryInfo GetChildDir(this IDirectoryInfo directory, string directoryName)
        {
            if (directory == null || string.IsNullOrEmpty(directoryName))
            {
                return null;
            }

            IDirectoryInfo child = directory.FileSystem.DirectoryInfo.New(directory.FileSystem.Path.Combine(directory.FullName, directoryName));
            return child.Exists ? child : null;
        }

        /// <summary>
        /// Moves the folder, with all it holds, into the destination folder under its own name.
        /// </summary>
        public static void MoveTo(this IDirectoryInfo directory, IDirectoryInfo destination)
        {
            // The target is the destination's full path plus this folder's Name: moving
            // C:\a\photos into C:\b gives C:\b\photos.
            directory.MoveTo(directory.FileSystem.Path.Combine(destination.FullName, directory.Name));
        }

        public static void SafeDeleteIfEmpty(this IDirectoryInfo directory)
        {
            try
            {
                // A folder holding anything, even one empty subfolder, is kept.
                if (directory != null && directory.Exists && !directory.EnumerateFileSystemInfos().Any())
                {
                    directory.Delete();
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
            }
        }

        public static void SafeDeleteEmptySubDirectories(this IDirectoryInfo directory)
        {
            try
            {
                if (directory == null || !directory.Exists)
                {
                    return;
                }

                foreach (IDirectoryInfo child in directory.GetDirectories())
                {
                    // Each child is emptied before it is checked, so a chain of empty folders
                    // a\b\c goes from c upward. The folder the call starts from is never deleted
                    // itself. An error inside one child is caught by that child's own call, so its
                    // siblings are still processed.
                    child.SafeDeleteEmptySubDirectories();
                    child.SafeDeleteIfEmpty();
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
            }
        }
    }
}
