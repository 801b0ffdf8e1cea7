using System;
using System.IO;
using System.Text;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Helpers.Files
{
    public static class PListHelper
    {
        /// <summary>
        /// Parses property-list text whose root is a dictionary; any other root throws
        /// FormatException.
        /// </summary>
        public static DictionaryNode GetRootNodeFromString(string plist)
        {
            if (plist == null)
            {
                throw new ArgumentNullException(nameof(plist));
            }

            using var stream = new MemoryStream(Encoding.UTF8.GetBytes(plist));
            return PList.Load(stream) as DictionaryNode
                ?? throw new FormatException("The property list's root is not a dictionary.");
        }
    }
}
