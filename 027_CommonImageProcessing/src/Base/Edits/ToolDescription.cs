using System.Collections.Generic;
using System.Linq;

namespace Common.ImageProcessing.Base.Edits
{
    /// <summary>
    /// A tool as the engine knows it: its name, which names the edits made with it, and the
    /// names of the engine effects it is made of.
    /// </summary>
    public class ToolDescription
    {
        public ToolDescription(string name, IEnumerable<string> effects)
        {
            Name = name;
            Effects = (effects ?? Enumerable.Empty<string>()).ToList();
        }

        public string Name { get; }

        public IReadOnlyList<string> Effects { get; }
    }
}
