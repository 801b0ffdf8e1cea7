// Stand-in for Microsoft.WindowsAPICodePack.Shell's ShellFile, written from the callers. The
// Windows shell is not asked: a file's properties (a video's duration and frame size) are read
// through MetadataExtractor, as MediaInfoLib's stand-in reads them, and a file has no shell
// thumbnail (no served package decodes video frames), so callers use the bundled preview.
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
        Properties = new ShellProperties(path);
    }

    public string Path { get; }

    public ShellThumbnail Thumbnail { get; } = new ShellThumbnail();

    public ShellProperties Properties { get; }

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
