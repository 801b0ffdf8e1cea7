using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using Common.Infrastructure.Logics.Loggers;

namespace TalleLin.Core.Migration
{
    /// <summary>
    /// Execute action safe
    /// </summary>
    public class MigratorHelper
    {
        private readonly IFileSystem _fileSystem;

        /// <summary>
        /// Create instance <see cref="MigratorHelper"/>
        /// </summary>
        /// <param name="fileSystemApi"><see cref="IFileSystem"/> file system API wrapper</param>
        public MigratorHelper(IFileSystem fileSystemApi)
        {
            _fileSystem = fileSystemApi;
        }

        /// <summary>
        /// Check if directory exist and has access
        /// </summary>
        /// <param name="directory">Directory info</param>
        /// <returns>true - if directory available, othervice false.</returns> 
        public bool IsDirectoryAvailable(IDirectoryInfo directory)
        {
            return directory is not null && IsDirectoryAvailable(directory.FullName);
        }

        /// <summary>
        /// Check if directory exist and has access
        /// </summary>
        /// <param name="directoryPath">String directory path</param>
        /// <returns>true - if directory available, othervice false.</returns> 
        public bool IsDirectoryAvailable(string directoryPath)
        {
            // A directory counts as available only if it exists and has at least one entry, so an
            // empty folder is treated as unavailable.
            return _fileSystem.Directory.Exists(directoryPath) && IsDirectoryReadable(directoryPath);
        }

        /// <summary>
        /// Execute action safe
        /// </summary>
        /// <param name="action">Action</param> 
        public static void ExecuteSafe(Action action)
        {
            ExecuteSafe(() =>
            {
                action();
                // The true result is ignored; it only lets the action share the generic wrapper.
                return true;
            });
        }

        private bool IsDirectoryReadable(string directoryPath)
        {
            return ExecuteSafe(() => _fileSystem.Directory.EnumerateFileSystemEntries(directoryPath).Any());
        }

        private static void LogInfo(Exception e)
        {
            Log.Info($"Can't read data from directory or file. {e.Message}");
        }

        /// <summary>
        /// Only UnauthorizedAccessException and IOException are caught, yielding default (false for
        /// bool); any other exception still propagates.
        /// </summary>
        private static T ExecuteSafe<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (UnauthorizedAccessException e)
            {
                LogInfo(e);
            }
            catch (IOException e)
            {
                LogInfo(e);
            }

            return default;
        }
    }
}
