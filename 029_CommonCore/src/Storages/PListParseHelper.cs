using System.Collections.Generic;
using System.Linq;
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
    }
}
