using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Logics.Loggers;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Storages
{
    /// <summary>
    /// Reads typed values out of parsed property lists.
    /// </summary>
    public static class PListParseHelper
    {
        /// <summary>
        /// The first dictionary of the array whose string value under key equals value, or null.
        /// </summary>
        public static DictionaryNode SelectNodeFromArray(ArrayNode arrayNode, string key, string value)
        {
            return arrayNode?.OfType<DictionaryNode>()
                .FirstOrDefault(node => node.TryGetValue(key, out PNode item) && item is StringNode text && text.Value == value);
        }

        /// <summary>
        /// The string under key; null when it is missing, unless isRequired, which throws then.
        /// </summary>
        public static string GetValueStringNode(DictionaryNode node, string key, bool isRequired)
        {
            if (node != null && node.TryGetValue(key, out PNode item) && item is StringNode text)
            {
                return text.Value;
            }

            if (isRequired)
            {
                throw new KeyNotFoundException($"The property list has no string \"{key}\".");
            }

            return null;
        }

        public static ArrayNode GetArrayNode(DictionaryNode node, string key)
        {
            return node != null && node.TryGetValue(key, out PNode item) ? item as ArrayNode : null;
        }

        public static DictionaryNode GetDictionaryNode(DictionaryNode node, string key)
        {
            return node != null && node.TryGetValue(key, out PNode item) ? item as DictionaryNode : null;
        }

        /// <summary>
        /// The number under key, whether stored as a real or an integer; null when it is missing or
        /// not a number.
        /// </summary>
        public static double? GetValue(DictionaryNode node, string key)
        {
            if (node == null || !node.TryGetValue(key, out PNode item))
            {
                return null;
            }

            return item switch
            {
                RealNode real => real.Value,
                IntegerNode integer => integer.Value,
                _ => null
            };
        }

        /// <summary>
        /// The boolean under key; false when it is missing.
        /// </summary>
        public static bool GetValueBooleanNode(DictionaryNode node, string key)
        {
            return node != null && node.TryGetValue(key, out PNode item) && item is BooleanNode boolean && boolean.Value;
        }

        /// <summary>
        /// The strings of the array, skipping entries of other kinds; null for no array.
        /// </summary>
        public static List<string> GetListStringNode(ArrayNode arrayNode)
        {
            return arrayNode?.OfType<StringNode>().Select(text => text.Value).ToList();
        }

        /// <summary>
        /// The numbers of the array named key; entries that are not numbers are logged and skipped.
        /// </summary>
        public static List<float> GetListRealNode(ArrayNode arrayNode, string key)
        {
            if (arrayNode == null)
            {
                return null;
            }

            var values = new List<float>();
            foreach (PNode item in arrayNode)
            {
                switch (item)
                {
                    case RealNode real:
                        values.Add((float)real.Value);
                        break;
                    case IntegerNode integer:
                        values.Add(integer.Value);
                        break;
                    default:
                        Log.Warning($"The property list array \"{key}\" holds a value that is not a number.");
                        break;
                }
            }

            return values;
        }
    }
}
