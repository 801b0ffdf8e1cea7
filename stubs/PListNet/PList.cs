// Stand-in for PListNet's PList, written from the callers.
using System;
using System.IO;
using System.Text;

namespace PListNet;

/// <summary>
/// Reads and writes property lists in Apple's XML format.
/// </summary>
public static class PList
{
    private const string BinaryHeader = "bplist";

    /// <summary>
    /// Reads the property list in the stream and returns its root value. The stream is read to
    /// its end and left open. A binary property list throws NotSupportedException; malformed XML
    /// throws FormatException or XmlException.
    /// </summary>
    public static PNode Load(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(nameof(stream));
        }

        var buffer = new MemoryStream();
        stream.CopyTo(buffer);
        buffer.Position = 0;

        var header = new byte[BinaryHeader.Length];
        int headerLength = buffer.Read(header, 0, header.Length);
        buffer.Position = 0;
        if (Encoding.ASCII.GetString(header, 0, headerLength) == BinaryHeader)
        {
            throw new NotSupportedException("Binary property lists are not supported; only the XML format is.");
        }

        return XmlPListReader.Read(buffer);
    }

    /// <summary>
    /// Writes the value as a property list document to the stream, leaving the stream open.
    /// </summary>
    public static void Save(PNode rootNode, Stream outStream, PListFormat format)
    {
        if (rootNode == null)
        {
            throw new ArgumentNullException(nameof(rootNode));
        }
        if (outStream == null)
        {
            throw new ArgumentNullException(nameof(outStream));
        }
        if (format != PListFormat.Xml)
        {
            throw new NotSupportedException($"The property list format {format} is not supported.");
        }

        XmlPListWriter.Write(rootNode, outStream);
    }
}
