/*
 * Parses one layer node three times, once for each effect info type: beautified, raw and image. It
 * keeps each pass's effect DTO list and expanded filter data side by side, and merges the effect
 * groups into two lists.
 */
namespace BravoRix.Core.Filters;

using System.Collections.Generic;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Filters;
using Common.Infrastructure.Enums;
using PListNet.Nodes;

/// <summary>
/// Used as a model to play nice between Parsers/Factories/Presets etc.
/// wrangle all of the classes together to
/// - Be more easily created
/// - Provide all of the needed data for consumers
/// </summary>
public class FilterParserModel
{
    public List<EffectsGroup> EffectsGroups { get; } = [];
    public List<EffectsGroup> RawEffectsGroups { get; } = [];

    public List<IEffectDTO> EffectDTOList { get; private set; }
    public List<IEffectDTO> EffectRawDTOList { get; private set; }
    public List<IEffectDTO> EffectImgDTOList { get; private set; }

    public object ExpandedFilterData { get; private set; }
    public object ExpandedFilterDataRaw { get; private set; }
    public object ExpandedFilterDataImg { get; private set; }

    /// <summary>
    /// The three parser models are built from the same node, filter type and parameter factory and
    /// differ only in the info type, so the three DTO lists describe the same layer in different
    /// forms.
    /// </summary>
    public FilterParserModel(DictionaryNode layerNode, FilterType filterType, IEffectParameterFactory effectParameterFactory)
    {
        var effectParserModel = new EffectParserModel(layerNode, filterType, EffectInfoTypeEnum.Beautified, effectParameterFactory);
        this.EffectDTOList = effectParserModel.EffectDTOList;
        this.ExpandedFilterData = effectParserModel.ExpandedFilterData;
        var effectParserModelRaw = new EffectParserModel(layerNode, filterType, EffectInfoTypeEnum.Raw, effectParameterFactory);
        this.EffectRawDTOList = effectParserModelRaw.EffectDTOList;
        this.ExpandedFilterDataRaw = effectParserModelRaw.ExpandedFilterData;

        var effectParserModelImg = new EffectParserModel(layerNode, filterType, EffectInfoTypeEnum.Img, effectParameterFactory);
        this.EffectImgDTOList = effectParserModelImg.EffectDTOList;
        this.ExpandedFilterDataImg = effectParserModelImg.ExpandedFilterData;

        // Image groups are appended to both the beautified and the raw lists, so each list holds
        // its own groups first and then the same image groups.
        this.EffectsGroups.AddRange(effectParserModel.EffectsGroups);
        this.EffectsGroups.AddRange(effectParserModelImg.EffectsGroups);
        this.RawEffectsGroups.AddRange(effectParserModelRaw.EffectsGroups);
        this.RawEffectsGroups.AddRange(effectParserModelImg.EffectsGroups);
    }
}
