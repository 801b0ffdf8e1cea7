// Stand-in for Microsoft.WindowsAPICodePack.Shell's System.Media property group, written from the callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.WindowsAPICodePack.Shell;

public class ShellMediaProperties
{
    internal ShellMediaProperties(IReadOnlyList<MetadataExtractor.Directory> directories)
    {
        // The movie's duration, as the QuickTime/MP4 movie header gives it (a time span).
        TimeSpan? duration = directories
            .SelectMany(directory => directory.Tags.Where(tag => tag.Name == "Duration").Select(tag => directory.GetObject(tag.Type)))
            .OfType<TimeSpan>().Cast<TimeSpan?>().FirstOrDefault();
        Duration = new ShellProperty<ulong?>((ulong?)duration?.Ticks);
    }

    /// <summary>
    /// In 100-nanosecond units.
    /// </summary>
    public ShellProperty<ulong?> Duration { get; }
}
