/*
 * Picks up to three template collections to suggest from classification weights. TagsMatcher
 * groups collections by the summed weight of their matching tags, largest sum first;
 * GetRandomSuggestedItems then takes up to two random picks from the leading groups, followed by
 * the collection with the heaviest single tag among what is left. GetSuggestedItems pads this with
 * three fixed default collections and cuts the result to three. The random generator is seeded
 * from the selected model size and the classification sum, so the same inputs give the same picks.
 * The default list is fetched on first use and cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using FenteNo.DAM.Core.Storages;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.Core.Templates.Models;
using TalleLin.Core.Templates.SuggestedItems.Comparators;
using TalleLin.Core.Templates.SuggestedItems.Loggers;
using TalleLin.Core.Templates.SuggestedItems.Extensions;
using TalleLin.Core.Templates.SuggestedItems.DataModels;

namespace TalleLin.Core.Templates.SuggestedItems
{
    /// <inheritdoc cref="ISuggestedItemsFinder" />
    public class SuggestedTemplateCollectionsFinder : ISuggestedItemsFinder<INewTemplateCollectionModel>
    {
        // These are hardcoded values from marketplace service.
        private const string PeopleGuid = "42E6EBBB-C96C-4356-A9BA-B6DE25176B31";
        private const string LandscapeGuid = "84EA1D86-72D9-4E5B-9399-5BEE57CAD76D";
        private const string LifestyleGuid = "DE1D764B-F1F5-4482-80EF-AA37BF085FCB";

        // Count of items, taken from the best matched groups
        private const int MatchedByFirstTagCount = 2;
        // Count of final suggested and default templates
        private const int TotalSuggestedItems = 3;

        /// <summary>
        /// Stands in for the model size when no model is selected.
        /// </summary>
        private const int DefaultSelectedModelSize = 1000;
        /// <summary>
        /// Offset added to every seed in CreateRandom.
        /// </summary>
        private const int DefaultRandomSeed = 33333;

        private static readonly TagComparer TagComparer = new TagComparer();
        private static readonly IReadOnlyDictionary<string, float> EmptyClassifications =
            new Dictionary<string, float>();

        private readonly DAMStorage _damStorage;
        private readonly IPresetsProvider _templatesProvider;

        /// <summary>
        /// Filled on the first read of DefaultItems and reused afterwards.
        /// </summary>
        private IReadOnlyCollection<INewTemplateCollectionModel> _defaultTemplates;

        /// <inheritdoc />
        public IReadOnlyCollection<INewTemplateCollectionModel> DefaultItems =>
            _defaultTemplates ??= GetDefaultTemplates();

        /// <inheritdoc />
        public SuggestedTemplateCollectionsFinder(DAMStorage damStorage, IPresetsProvider templatesProvider)
        {
            _damStorage = damStorage;
            _templatesProvider = templatesProvider;
        }

        /// <inheritdoc />
        public IReadOnlyCollection<INewTemplateCollectionModel> GetSuggestedItems(
            IEnumerable<INewTemplateCategoryModel> categories,
            IReadOnlyDictionary<string, float> classifications)
        {
            // Null classifications become an empty dictionary, so no collection is matched instead
            // of the matcher receiving null.
            var tagsMatcher = new TagsMatcher(classifications ?? EmptyClassifications);
            var matchedTemplates = tagsMatcher.GetMatchedData(categories);
            var classificationValue = tagsMatcher.GetClassificationValue();

            // Matched picks come first and defaults fill the remaining slots; for example, a
            // single match yields that match plus the first two defaults.
            return GetRandomSuggestedItems(CreateRandom(classificationValue), matchedTemplates)
                .Concat(DefaultItems)
                .Take(TotalSuggestedItems)
                .ToArray();
        }

        /// <inheritdoc />
        public INewTemplateCollectionModel GetMarketplaceSuggestedItem(
            INewTemplateCategoryModel category,
            IReadOnlyDictionary<string, float> classifications)
        {
            var tagsMatcher = new TagsMatcher(classifications ?? EmptyClassifications);
            // The single category is wrapped so the same matcher applies; FirstOrDefault
            // enumerates only the first pick and returns null when nothing matched.
            var matchedTemplates = tagsMatcher.GetMatchedData(category.ToSingleItemArray());
            var classificationValue = tagsMatcher.GetClassificationValue();

            return GetRandomSuggestedItems(CreateRandom(classificationValue), matchedTemplates)
                .FirstOrDefault();
        }

        private IReadOnlyCollection<INewTemplateCollectionModel> GetDefaultTemplates()
        {
            return new List<INewTemplateCollectionModel>
            {
                _templatesProvider.GetCollectionByGuid(PeopleGuid),
                _templatesProvider.GetCollectionByGuid(LandscapeGuid),
                _templatesProvider.GetCollectionByGuid(LifestyleGuid)
            };
        }

        /// <summary>
        /// Lazy iterator: every yielded pick removes its item from its group list, so the callers'
        /// Take and FirstOrDefault decide how many random removals happen.
        /// </summary>
        private static IEnumerable<INewTemplateCollectionModel> GetRandomSuggestedItems(
            Random random,
            IDictionary<float, List<MatchedTemplate>> matchedTemplates)
        {
            Log.Info(() => $"Total matched templates count = {matchedTemplates.Sum(x => x.Value.Count)}");

            // Counts items yielded so far across all groups, not groups visited.
            var matchedGroupIndex = 0;

            foreach (var matchedTemplateSortedGroup in matchedTemplates)
            {
                var matchedTemplateGroup = matchedTemplateSortedGroup.Value;

                // Once two items have been yielded, lower-ranked groups are not visited.
                if (matchedGroupIndex >= MatchedByFirstTagCount)
                {
                    break;
                }

                // Choose up to 2 random items in total from the best matched groups
                foreach (var matchedTemplate in matchedTemplateGroup.GetRandomItems(random, MatchedByFirstTagCount))
                {
                    // Guards the case where an earlier group already supplied one item and this
                    // group could supply two.
                    if (matchedGroupIndex >= MatchedByFirstTagCount)
                    {
                        break;
                    }

                    LogModel(matchedTemplate, matchedGroupIndex);
                    yield return matchedTemplate.Collection;
                    matchedGroupIndex++;
                }
            }

            // Evaluated lazily after the random picks, so it sees the lists with the picked items
            // already removed.
            var remainingTemplates = matchedTemplates
                .OrEmptyIfNull()
                .Where(x => x.Value.HasItems())
                .SelectMany(x => x.Value);

            // Choose the item with the highest tag weight from remaining items in all groups
            if (remainingTemplates.TryGetMax(TagComparer, out var model))
            {
                LogModel(model, matchedGroupIndex);
                yield return model.Collection;
            }
        }

        private Random CreateRandom(float classificationValue)
        {
            // Example: with no selected model the size is 1000; with a classification sum of 2.5
            // the seed is (int)(400 + 33333) = 33733.
            var selectedModelSize = _damStorage.SelectedModel?.Size ?? DefaultSelectedModelSize;
            var randomMod = (int)(selectedModelSize / classificationValue + DefaultRandomSeed);

            return new Random(randomMod);
        }

        private static void LogModel(MatchedTemplate matchedTemplate, int index)
        {
            Log.Info(() =>
                $"{index} Matched - {matchedTemplate.Collection.Name}; " +
                $"Max tag : {matchedTemplate.MaxWeightTag.Key} - {matchedTemplate.MaxWeightTag.Value}; " +
                $"Tags sum : {matchedTemplate.TagsSum}; " +
                $"Matched Tags : [{string.Join(", ", matchedTemplate.Tags)}]; ");
        }
    }
}
