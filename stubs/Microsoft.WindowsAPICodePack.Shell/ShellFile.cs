// Stand-in for Microsoft.WindowsAPICodePack.Shell's ShellFile, written from the callers. The
// Windows shell is not asked: a file has no shell thumbnail and no shell properties, so callers
// fall back to their defaults (the bundled preview, a zero duration, MediaInfo's size).
using System;
using System.IO;

namespace Microsoft.WindowsAPICodePack.Shell;

/// <summary>
/// A file as the shell sees it.
/// </summary>
public class ShellFile : IDisposable
{
    private ShellFile(string path)
    {
        Path = path;
    }

    public string Path { get; }

    public ShellThumbnail Thumbnail { get; } = new ShellThumbnail();

    public ShellProperties Properties { get; } = new ShellProperties();

    /// <summary>
    /// Throws FileNotFoundException for a file that is not there, as the shell does.
    /// </summary>
    public static ShellFile FromFilePath(string path)
    {
        if (!File.Exists(path))
            throw new FileNotFoundException("The file was not found.", path);
        return new ShellFile(path);
    }

    public void Dispose() { }
}
