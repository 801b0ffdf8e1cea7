using PListNet;
using PListNet.Nodes;

namespace Common.Core.PlistParser
{
    public static class DictionaryNodeExtensions
    {
        /// <summary>
        /// The value under key as T: the node itself when it is a T (a dictionary or an array), or
        /// the plain value a node holds (a string, say); default when the key is missing or holds
        /// something else.
        /// </summary>
        public static T GetValue<T>(this DictionaryNode node, string key)
        {
            if (node == null || !node.TryGetValue(key, out PNode item))
            {
                return default;
            }

            return item switch
            {
                T value => value,
                PNode<T> plain => plain.Value,
                _ => default
            };
        }

        /// <summary>
        /// The value under the key when the node holds one of that type.
        /// </summary>
        public static bool TryGetValueByKey<T>(this DictionaryNode node, string key, out T value)
        {
            value = default;
            if (node == null || !node.TryGetValue(key, out PNode item))
            {
                return false;
            }

            switch (item)
            {
                case T typed:
                    value = typed;
                    return true;
                case PNode<T> plain:
                    value = plain.Value;
                    return true;
                default:
                    return false;
            }
        }
    }
}
