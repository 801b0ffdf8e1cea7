using System;
using Common.Core.DTO;
using Common.Core.Storages;
using Common.Infrastructure.Enums;
using CyraTo;
using PListNet.Nodes;

namespace BravoRix.Core.Filters
{
    internal partial class EffectParserModel
    {
        private const double DefaultMinValue = 0;
        private const double DefaultMaxValue = 100;

        /// <summary>
        /// The values every parameter has whatever its kind: names, control type, range and the
        /// condition that disables it. A parameter the description leaves out (a null node) gets
        /// its engine name, a slider and the range 0..100. Range and condition are read as they
        /// are; the multiplier only matters to the converters set afterwards. An extra-data
        /// parameter (a curve, an order, a texture) starts from the engine's optional data for it.
        /// </summary>
        private EffectDTO ParseCommonValues(IMiplParameter miplParameter, DictionaryNode node, string effectIdentifier, double multiplier)
        {
            string paramName = miplParameter.GetName();
            string typeName = PListParseHelper.GetValueStringNode(node, "Type", false);
            EffectType type = Enum.TryParse(typeName, true, out EffectType effectType) ? effectType : EffectType.Slider;
            object optionalData = type == EffectType.ExtraData ? _effectParameterFactory.GetOptionalData(effectIdentifier, paramName) : null;

            return new EffectDTO
            {
                ParamName = paramName,
                EffectName = effectIdentifier,
                Name = PListParseHelper.GetValueStringNode(node, "Name", false) ?? paramName,
                EffectType = type,
                OptionalData = optionalData,
                OptionalDataDefault = optionalData,
                MinValue = PListParseHelper.GetValue(node, "MinValue") ?? DefaultMinValue,
                MaxValue = PListParseHelper.GetValue(node, "MaxValue") ?? DefaultMaxValue,
                Dependencies = ParseEffectDependencies(PListParseHelper.GetValueStringNode(node, "DisableCondition", false))
            };
        }
    }
}
