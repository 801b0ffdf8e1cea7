// Stand-in for Microsoft.WindowsAPICodePack.Shell's System property group, written from the callers.
using System.Collections.Generic;

namespace Microsoft.WindowsAPICodePack.Shell;

public class ShellSystemProperties
{
    internal ShellSystemProperties(IReadOnlyList<MetadataExtractor.Directory> directories)
    {
        Media = new ShellMediaProperties(directories);
        Video = new ShellVideoProperties(directories);
    }

    public ShellMediaProperties Media { get; }

    public ShellVideoProperties Video { get; }
}
