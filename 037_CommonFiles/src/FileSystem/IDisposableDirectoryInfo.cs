using System;
using System.IO.Abstractions;

namespace Common.Files.FileSystem
{
    /// <summary>
    /// A folder that is deleted, with all it holds, on Dispose.
    /// </summary>
    public interface IDisposableDirectoryInfo : IDisposable
    {
        IDirectoryInfo DirectoryInfo { get; }
    }
}
