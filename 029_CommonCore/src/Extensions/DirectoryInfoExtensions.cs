using System.IO.Abstractions;

namespace Common.Core.Extensions
{
    public static class DirectoryInfoExtensions
    {
        /// <summary>
        /// Copies what the folder holds (files and subfolders) into the destination folder,
        /// replacing files there when overwrite is set.
        /// </summary>
        public static void CopyTo(this IDirectoryInfo directory, IDirectoryInfo destination, bool overwrite)
        {
            destination.Create();
            foreach (IFileInfo file in directory.EnumerateFiles())
            {
                file.CopyTo(directory.FileSystem.Path.Combine(destination.FullName, file.Name), overwrite);
            }

            foreach (IDirectoryInfo child in directory.EnumerateDirectories())
            {
                child.CopyTo(directory.FileSystem.DirectoryInfo.New(directory.FileSystem.Path.Combine(destination.FullName, child.Name)), overwrite);
            }
        }
    }
}
