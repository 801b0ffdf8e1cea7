/*
 * Scores template collections against classifier weights. Each collection's tags, together with
 * its category's tags, are kept only if they appear in the classifications, and each kept tag
 * takes its classification weight. The collection is grouped in a SortedDictionary under the sum
 * of those weights, and the reversing float comparer keeps that dictionary in descending order.
 * Collections without a matching tag or with a non-positive sum are skipped. The total of all
 * classification weights is computed once in the constructor for seeding.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Extensions;
using TalleLin.Core.Templates.Models;
using TalleLin.Core.Templates.SuggestedItems.Comparators;
using TalleLin.Core.Templates.SuggestedItems.Extensions;
using TalleLin.Core.Templates.SuggestedItems.DataModels;

namespace TalleLin.Core.Templates.SuggestedItems
{
    internal class TagsMatcher
    {
        private const int MinimumClassificationsSum = 0;

        private readonly IReadOnlyDictionary<string, float> _classifications;
        private readonly TagComparer _comparer = new TagComparer();
        private readonly float _classificationsSum;

        public TagsMatcher(IReadOnlyDictionary<string, float> classifications)
        {
            _classifications = classifications;

            classifications.VerifyNotNull(nameof(classifications));
            _classificationsSum = classifications.Sum(x => x.Value);
        }

        public IDictionary<float, List<MatchedTemplate>> GetMatchedData(IEnumerable<INewTemplateCategoryModel> categories)
        {
            // Keys are tag sums ordered largest first by the reversed float comparison in
            // TagComparer.
            var sortedByTagsSum = new SortedDictionary<float, List<MatchedTemplate>>(_comparer);

            foreach (var category in categories.OrEmptyIfNull())
            {
                foreach (var collection in category.Children)
                {
                    // Distinct is required: a tag present on both the collection and its category
                    // would otherwise make ToDictionary throw on a duplicate key.
                    var collectionTags = collection.Tags
                        .OrEmptyIfNull()
                        .Concat(category.Tags.OrEmptyIfNull())
                        .Where(IsAvailableTag)
                        .Distinct()
                        .ToDictionary(tag => tag, GetTagValue);

                    if (!collectionTags.TryGetMax(_comparer, out var maxTag))
                    {
                        continue;
                    }

                    // Example: tags a:0.5 and b:0.3 sum to 0.8, and any other collection summing
                    // to exactly 0.8 joins the same group.
                    var tagsSum = collectionTags.Sum(x => x.Value);
                    // Weights can be negative, so a collection whose matched weights cancel out or
                    // fall below zero is dropped.
                    if (tagsSum <= MinimumClassificationsSum)
                    {
                        continue;
                    }

                    var matched = new MatchedTemplate(collection, collectionTags.Keys, tagsSum, maxTag);
                    sortedByTagsSum.AddOrUpdate(tagsSum, matched);
                }
            }

            return sortedByTagsSum;
        }

        public float GetClassificationValue()
        {
            return _classificationsSum;
        }

        private bool IsAvailableTag(string x)
        {
            return _classifications.ContainsKey(x);
        }
        private float GetTagValue(string tag)
        {
            return _classifications[tag];
        }
    }
}
