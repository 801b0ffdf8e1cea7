/*
 * Extension methods on IFileInfo. They read a file's text through the file's own IFileSystem,
 * giving empty text for a null or missing file. They also move a file into a folder and report
 * success as a bool instead of throwing. Read errors other than a missing file are not caught.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Threading.Tasks;

namespace Common.Files.FileSystem
{
    /// <summary>
    /// Reads a file's text (empty when the file is missing) and moves a file into a folder,
    /// telling whether it worked.
    /// </summary>
    public static class FileInfoExtensions
    {
        public static string ReadAllText(this IFileInfo file)
        {
            if (file == null || !file.Exists)
            {
                return string.Empty;
            }

            return file.FileSystem.File.ReadAllText(file.FullName);
        }

        public static async Task<string> ReadAllTextAsync(this IFileInfo file)
        {
            if (file == null || !file.Exists)
            {
                return string.Empty;
            }

            // The await does not resume on the caller's context.
            return await file.FileSystem.File.ReadAllTextAsync(file.FullName).ConfigureAwait(false);
        }

        public static bool TryMoveTo(this IFileInfo file, IDirectoryInfo directory)
        {
            if (file == null || directory == null || !file.Exists)
            {
                return false;
            }

            try
            {
                // Create makes the folder and any missing parents, so a new target folder does not
                // fail the move. A name already taken there or a locked file gives false instead.
                directory.Create();
                file.MoveTo(file.FileSystem.Path.Combine(directory.FullName, file.Name));
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
