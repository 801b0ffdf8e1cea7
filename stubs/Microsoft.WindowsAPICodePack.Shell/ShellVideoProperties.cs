// Stand-in for Microsoft.WindowsAPICodePack.Shell's System.Video property group, written from the callers.
using System.Collections.Generic;
using System.Linq;
using MetadataExtractor;

namespace Microsoft.WindowsAPICodePack.Shell;

public class ShellVideoProperties
{
    internal ShellVideoProperties(IReadOnlyList<MetadataExtractor.Directory> directories)
    {
        // The first track or header with a frame size is the video's.
        foreach (var directory in directories)
        {
            var width = directory.Tags.FirstOrDefault(tag => tag.Name == "Width");
            var height = directory.Tags.FirstOrDefault(tag => tag.Name == "Height");
            if (width != null && height != null && directory.TryGetInt32(width.Type, out int w) && w > 0 &&
                directory.TryGetInt32(height.Type, out int h) && h > 0)
            {
                FrameWidth = new ShellProperty<uint?>((uint)w);
                FrameHeight = new ShellProperty<uint?>((uint)h);
                return;
            }
        }
        FrameWidth = new ShellProperty<uint?>(null);
        FrameHeight = new ShellProperty<uint?>(null);
    }

    public ShellProperty<uint?> FrameHeight { get; }

    public ShellProperty<uint?> FrameWidth { get; }
}
