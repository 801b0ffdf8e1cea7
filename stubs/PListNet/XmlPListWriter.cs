// Stand-in for PListNet's XML property-list writer, written from the callers.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using PListNet.Nodes;

namespace PListNet;

/// <summary>
/// Writes nodes as an XML property list document.
/// </summary>
internal static class XmlPListWriter
{
    public static void Write(PNode rootNode, Stream stream)
    {
        var settings = new XmlWriterSettings
        {
            Encoding = new UTF8Encoding(false),
            Indent = true,
            IndentChars = "\t",
            NewLineChars = "\n",
            CloseOutput = false,
        };

        using var writer = XmlWriter.Create(stream, settings);
        writer.WriteStartDocument();
        writer.WriteDocType("plist", "-//Apple//DTD PLIST 1.0//EN", "http://www.apple.com/DTDs/PropertyList-1.0.dtd", null);
        writer.WriteStartElement("plist");
        writer.WriteAttributeString("version", "1.0");
        WriteNode(writer, rootNode);
        writer.WriteEndElement();
        writer.WriteEndDocument();
    }

    private static void WriteNode(XmlWriter writer, PNode node)
    {
        switch (node)
        {
            case null:
                throw new InvalidOperationException("A property list cannot hold a null value.");
            case DictionaryNode dictionary:
                writer.WriteStartElement("dict");
                foreach (var entry in dictionary)
                {
                    writer.WriteElementString("key", entry.Key);
                    WriteNode(writer, entry.Value);
                }
                writer.WriteEndElement();
                break;
            case ArrayNode array:
                writer.WriteStartElement("array");
                foreach (var item in array)
                {
                    WriteNode(writer, item);
                }
                writer.WriteEndElement();
                break;
            case StringNode text:
                writer.WriteElementString("string", text.Value ?? string.Empty);
                break;
            case IntegerNode integer:
                writer.WriteElementString("integer", integer.Value.ToString(CultureInfo.InvariantCulture));
                break;
            case RealNode real:
                writer.WriteElementString("real", FormatReal(real.Value));
                break;
            case BooleanNode boolean:
                writer.WriteStartElement(boolean.Value ? "true" : "false");
                writer.WriteEndElement();
                break;
            case DataNode data:
                writer.WriteElementString("data", Convert.ToBase64String(data.Value ?? Array.Empty<byte>()));
                break;
            case DateNode date:
                writer.WriteElementString("date", date.Value.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture));
                break;
            default:
                throw new NotSupportedException($"Cannot write a {node.GetType().Name} to a property list.");
        }
    }

    private static string FormatReal(double value)
    {
        if (double.IsNaN(value))
        {
            return "nan";
        }
        if (double.IsPositiveInfinity(value))
        {
            return "+infinity";
        }
        if (double.IsNegativeInfinity(value))
        {
            return "-infinity";
        }
        return value.ToString("R", CultureInfo.InvariantCulture);
    }
}
