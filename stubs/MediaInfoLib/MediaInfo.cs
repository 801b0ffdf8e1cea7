// Stand-in for MediaInfoLib's MediaInfo (the native MediaInfo library's wrapper), written from
// the callers. It hands on to MetadataExtractor: a video's width, height, rotation and codec are
// read from the file's QuickTime/MP4 track headers or AVI header. A field it cannot read is "".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MetadataExtractor;

namespace MediaInfoLib;

/// <summary>
/// Open a file, ask its fields with Get, then Close.
/// </summary>
public class MediaInfo
{
    // MediaInfo's field names and the MetadataExtractor tag names that hold them.
    private static readonly Dictionary<string, string[]> TagNames = new()
    {
        ["Width"] = new[] { "Width" },
        ["Height"] = new[] { "Height" },
        ["Rotation"] = new[] { "Rotation" },
        ["CodecID"] = new[] { "Video Codec", "Compression Type" }
    };

    private IReadOnlyList<MetadataExtractor.Directory> _directories = Array.Empty<MetadataExtractor.Directory>();

    /// <summary>
    /// Returns 1 when the file's metadata could be read, else 0 (as MediaInfo does).
    /// </summary>
    public int Open(string fileName)
    {
        try
        {
            _directories = ImageMetadataReader.ReadMetadata(fileName);
            return 1;
        }
        catch (Exception)
        {
            _directories = Array.Empty<MetadataExtractor.Directory>();
            return 0;
        }
    }

    public void Close() => _directories = Array.Empty<MetadataExtractor.Directory>();

    /// <summary>
    /// The field of the streamNumber-th stream of the kind; only video streams are known (a
    /// video stream is a track or header with a frame size). An unknown field gives "".
    /// </summary>
    public string Get(StreamKind streamKind, int streamNumber, string parameter)
    {
        if (streamKind != StreamKind.Video || !TagNames.TryGetValue(parameter, out var names))
            return string.Empty;

        var stream = _directories.Where(IsVideoStream).Skip(streamNumber).FirstOrDefault();
        if (stream == null)
            return string.Empty;

        foreach (var tag in stream.Tags.Where(t => names.Contains(t.Name)))
        {
            var value = stream.GetObject(tag.Type);
            if (value != null)
                return Convert.ToString(value, CultureInfo.InvariantCulture)?.Trim() ?? string.Empty;
        }
        return string.Empty;
    }

    private static bool IsVideoStream(MetadataExtractor.Directory directory) =>
        directory.Tags.Any(t => t.Name == "Width" && directory.TryGetInt32(t.Type, out int width) && width > 0);
}
