// Stand-in for PListNet's XML property-list reader, written from the callers.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using PListNet.Nodes;

namespace PListNet;

/// <summary>
/// Turns an XML property list into nodes.
/// </summary>
internal static class XmlPListReader
{
    public static PNode Read(Stream stream)
    {
        var settings = new XmlReaderSettings
        {
            // The DOCTYPE line names Apple's DTD; it is skipped, never fetched.
            DtdProcessing = DtdProcessing.Ignore,
            XmlResolver = null,
            CloseInput = false,
        };

        XDocument document;
        using (var reader = XmlReader.Create(stream, settings))
        {
            // Whitespace is kept so strings keep their leading and trailing spaces.
            document = XDocument.Load(reader, LoadOptions.PreserveWhitespace);
        }

        var root = document.Root ?? throw new FormatException("The property list has no root element.");
        if (root.Name.LocalName != "plist")
        {
            return ReadNode(root);
        }

        var value = root.Elements().FirstOrDefault()
            ?? throw new FormatException("The <plist> element holds no value.");
        return ReadNode(value);
    }

    private static PNode ReadNode(XElement element)
    {
        string text = element.Value;
        switch (element.Name.LocalName)
        {
            case "dict":
                return ReadDictionary(element);
            case "array":
                var array = new ArrayNode();
                foreach (var child in element.Elements())
                {
                    array.Add(ReadNode(child));
                }
                return array;
            case "string":
                return new StringNode(text);
            case "integer":
                return new IntegerNode(long.Parse(text.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture));
            case "real":
                return new RealNode(ParseReal(text.Trim()));
            case "true":
                return new BooleanNode(true);
            case "false":
                return new BooleanNode(false);
            case "data":
                var base64 = new string(text.Where(c => !char.IsWhiteSpace(c)).ToArray());
                return new DataNode(Convert.FromBase64String(base64));
            case "date":
                return new DateNode(DateTime.Parse(text.Trim(), CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal));
            default:
                throw new FormatException($"Unknown property list element <{element.Name.LocalName}>.");
        }
    }

    /// <summary>
    /// Reads alternating key and value elements; a repeated key keeps its last value.
    /// </summary>
    private static DictionaryNode ReadDictionary(XElement element)
    {
        var dictionary = new DictionaryNode();
        var children = element.Elements().ToList();
        for (int i = 0; i < children.Count; i += 2)
        {
            if (children[i].Name.LocalName != "key")
            {
                throw new FormatException($"Expected <key> in <dict>, found <{children[i].Name.LocalName}>.");
            }
            if (i + 1 >= children.Count)
            {
                throw new FormatException($"The key '{children[i].Value}' has no value.");
            }
            dictionary[children[i].Value] = ReadNode(children[i + 1]);
        }
        return dictionary;
    }

    private static double ParseReal(string text)
    {
        switch (text.ToLowerInvariant())
        {
            case "nan":
                return double.NaN;
            case "inf":
            case "+inf":
            case "infinity":
            case "+infinity":
                return double.PositiveInfinity;
            case "-inf":
            case "-infinity":
                return double.NegativeInfinity;
            default:
                return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
