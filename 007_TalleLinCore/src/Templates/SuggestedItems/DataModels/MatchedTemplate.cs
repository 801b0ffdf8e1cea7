/*
 * Immutable record of one collection that matched the classifier output: the collection, the names
 * of its matched tags, the sum of their weights and the heaviest tag with its weight.
 */
using System.Collections.Generic;
using TalleLin.Core.Templates.Models;

namespace TalleLin.Core.Templates.SuggestedItems.DataModels
{
    internal readonly struct MatchedTemplate
    {
        public INewTemplateCollectionModel Collection { get; }
        public IEnumerable<string> Tags { get; }
        /// <summary>
        /// Also the key of the sorted group this template is stored under.
        /// </summary>
        public float TagsSum { get; }
        public KeyValuePair<string, float> MaxWeightTag { get; }

        public MatchedTemplate(
            INewTemplateCollectionModel collection,
            IEnumerable<string> tags,
            float tagsSum,
            KeyValuePair<string, float> maxWeightTag)
        {
            Collection = collection;
            Tags = tags;
            TagsSum = tagsSum;
            MaxWeightTag = maxWeightTag;
        }
    }
}
