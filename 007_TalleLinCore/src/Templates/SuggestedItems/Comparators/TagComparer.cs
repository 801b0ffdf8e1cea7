/*
 * Orders tag weights: key-weight pairs and matched templates ascend by weight, while plain floats
 * are reversed so a SortedDictionary keyed by tag sums yields the largest sum first.
 */
using System.Collections.Generic;
using TalleLin.Core.Templates.SuggestedItems.DataModels;

namespace TalleLin.Core.Templates.SuggestedItems.Comparators
{
    internal class TagComparer :  IComparer<KeyValuePair<string, float>>, IComparer<MatchedTemplate>, IComparer<float>
    {
        public int Compare(KeyValuePair<string, float> x,KeyValuePair<string, float> y)
        {
            return x.Value.CompareTo(y.Value);
        }

        public int Compare(MatchedTemplate x, MatchedTemplate y)
        {
            var result = x.MaxWeightTag.Value;
            // Ranks templates by the weight of their heaviest single tag.
            return result.CompareTo(y.MaxWeightTag.Value);
        }

        public int Compare(float x, float y)
        {
            // Negated, so 0.9 sorts before 0.4.
            return x.CompareTo(y) * -1;
        }
    }
}
