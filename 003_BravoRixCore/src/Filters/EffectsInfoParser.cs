/*
 * Builds adjustment-layer descriptions from the plist root. Each value of the AdjustmentLayers
 * dictionary becomes an AdjustmentLayerInfo with translated texts, parsed effect lists and groups,
 * and recursively parsed sublayers. Effect parsing goes through FilterParserModel, and any
 * expanded data it yields is registered in FilterExpandedCollection by filter type and info type
 * before the layer object is built. Erase layers, non-dictionary entries and layers whose parsing
 * throws are left out of the top-level list.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Filters;
using Common.Core.PlistParser;
using Common.Core.Storages;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;

namespace BravoRix.Core.Filters
{
    public class EffectsInfoParser : IEffectsInfoParser
    {
        private readonly IEffectParameterFactory _effectParameterFactory;

        /// <summary>
        /// Marks the constructor the Unity container uses to inject the parameter factory.
        /// </summary>
        [InjectionConstructor]
        public EffectsInfoParser(
            IEffectParameterFactory effectParameterFactory
        )
        {
            _effectParameterFactory = effectParameterFactory;
        }

        /// <summary>
        /// The categories list always comes back empty; only the returned layer list carries data.
        /// </summary>
        public IReadOnlyCollection<AdjustmentLayerInfo> GetCategoriesInfo(PListNet.Nodes.DictionaryNode rootNode, out List<CategoryInfo> categories)
        {
            categories = new List<CategoryInfo>();
            return GetAdjustmentLayers(rootNode);
        }

        private List<AdjustmentLayerInfo> GetAdjustmentLayers(PListNet.Nodes.DictionaryNode rootNode)
        {
            // Only the dictionary's values are used; entries that GetAdjustmentLayer turns into
            // null are filtered out.
            return rootNode.GetValue<PListNet.Nodes.DictionaryNode>("AdjustmentLayers")
                .Select(x => x.Value)
                .Select(GetAdjustmentLayer)
                .Where(x => x != null)
                .ToList();
        }

        private AdjustmentLayerInfo GetAdjustmentLayer(PListNet.PNode pNode)
        {
            var dictionaryNode = pNode as PListNet.Nodes.DictionaryNode;
            if (dictionaryNode != null)
            {
                var imageName = dictionaryNode.GetValue<string>("InfoImageName");
                var infoDescription = dictionaryNode.GetValue<string>("InfoDescription");
                var infoDescriptionTranslated = infoDescription?.Translate();

                var identifier = dictionaryNode.GetValue<string>("Identifier");
                var name = dictionaryNode.GetValue<string>("Name");
                var rusName = name?.Translate();
                var nameRAW = dictionaryNode.GetValue<string>("NameRAW");
                var rawName = nameRAW?.Translate();

                // Erase is rejected before any effect parsing, so it registers no expanded data.
                FilterType filterType = identifier.ToFilterType();
                if (filterType == FilterType.Erase)
                {
                    return null;
                }
                // Any exception from parsing this layer's effects or sublayers is logged with the
                // identifier, and the layer becomes null.
                try
                {
                    var filterParserModel = ParseEffectsParameters(dictionaryNode, filterType);
                    var subLayers = GetSubLayers(dictionaryNode);
                    return new AdjustmentLayerInfo(
                        imageName,
                        infoDescriptionTranslated,
                        identifier,
                        rusName,
                        rawName,
                        name,
                        nameRAW,
                        filterType,
                        imageRaw: null,
                        imageThumbnail: null,
                        effectDtoList: filterParserModel.EffectDTOList,
                        effectImgDtoList: filterParserModel.EffectImgDTOList,
                        effectRawDtoList: filterParserModel.EffectRawDTOList,
                        effectsGroups: filterParserModel.EffectsGroups,
                        rawEffectsGroups: filterParserModel.RawEffectsGroups,
                        sublayers: subLayers
                    );
                }
                catch (Exception ex)
                {
                    Log.Warning("Error parsing " + identifier + ". Error: " + ex.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when there is no Sublayers array; unlike the top level, null results for
        /// skipped or failed sublayers stay in the list.
        /// </summary>
        private List<AdjustmentLayerInfo> GetSubLayers(PListNet.Nodes.DictionaryNode layerNode)
        {
            PListNet.Nodes.ArrayNode subLayersNode = layerNode.GetValue<PListNet.Nodes.ArrayNode>("Sublayers");
            if (subLayersNode == null)
            {
                return null;
            }
            return subLayersNode
                .Select(GetAdjustmentLayer)
                .ToList();
        }

        /// <summary>
        /// Each expanded data set that is not null is registered under its own info type: Normal,
        /// Raw or Img.
        /// </summary>
        private FilterParserModel ParseEffectsParameters(PListNet.Nodes.DictionaryNode filterNode, FilterType filterType)
        {
            FilterParserModel filterParserModel = new FilterParserModel(filterNode, filterType, _effectParameterFactory);

            if (filterParserModel.ExpandedFilterData != null)
            {
                FilterExpandedCollection.AddFilterExpandedData(filterType, filterParserModel.ExpandedFilterData, EffectInfoTypeEnum.Normal);
            }

            if (filterParserModel.ExpandedFilterDataRaw != null)
            {
                FilterExpandedCollection.AddFilterExpandedData(filterType, filterParserModel.ExpandedFilterDataRaw, EffectInfoTypeEnum.Raw);
            }

            if (filterParserModel.ExpandedFilterDataImg != null)
            {
                FilterExpandedCollection.AddFilterExpandedData(filterType, filterParserModel.ExpandedFilterDataImg, EffectInfoTypeEnum.Img);
            }

            return filterParserModel;
        }
    }
}
