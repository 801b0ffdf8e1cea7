/*
 * Unpacks a zip into a temp-path folder with a random name and wraps it in a TempDirectory, whose
 * Dispose deletes it with its contents. A listed failure is logged, not thrown, and a wrapper is
 * still returned. Its folder may then be missing, or may hold only what was unpacked before the
 * failure.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.IO.Compression;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Files.FileSystem
{
    /// <summary>
    /// Unpacks zip archives into temporary folders.
    /// </summary>
    public class ZipArchiver : IArchiver
    {
        private readonly IFileSystem _fileSystem;

        public ZipArchiver(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public IDisposableDirectoryInfo ExtractToTempDirectory(string archivePath)
        {
            // The "N" format gives 32 hex digits without hyphens, so each call gets its own
            // folder.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                ZipFile.ExtractToDirectory(archivePath, folder);
            }
            catch (Exception exception) when (exception is IOException or InvalidDataException or UnauthorizedAccessException or ArgumentException or NotSupportedException)
            {
                Log.Warning($"Could not unpack {archivePath}: {exception.Message}");
            }

            // Reached both on success and after a caught failure.
            return new TempDirectory(_fileSystem.DirectoryInfo.New(folder));
        }

        private sealed class TempDirectory : IDisposableDirectoryInfo
        {
            public TempDirectory(IDirectoryInfo directoryInfo)
            {
                DirectoryInfo = directoryInfo;
            }

            public IDirectoryInfo DirectoryInfo { get; }

            public void Dispose()
            {
                // Exists may be cached from an earlier read, so it is refreshed first. A folder
                // already gone is skipped instead of making Delete throw.
                DirectoryInfo.Refresh();
                if (DirectoryInfo.Exists)
                {
                    // True removes all files and subfolders along with the folder.
                    DirectoryInfo.Delete(true);
                }
            }
        }
    }
}
