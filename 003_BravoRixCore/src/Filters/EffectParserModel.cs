/*
 * Turns one adjustment layer's plist dictionary into effect DTOs, one for each parameter that the
 * parameter factory reports for each listed effect. Each DTO gets converters between stored, model
 * and UI values, plus a function that formats its value as history text. All parsing runs inside
 * the constructor: ParseEffectsParameters picks the effects array for the requested info type,
 * ParseEffect builds the DTOs, and as side effects it fills the EffectsGroups list and the lazily
 * created ExpandedFilterData dictionary. Both are complete once construction returns and hold
 * entries from every effect of the layer, not only the last one.
 */
using PListNet.Nodes;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq;
using BravoRix.Core.Filters.LogicalOperation;
using Common.Core.Models.Filters;
using Common.Core.Enums;
using Common.Infrastructure.Logics.Loggers;
using Common.Core.Storages;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Core.PlistParser;
using Common.Infrastructure.Common;
using Common.Localizer.Helpers;
using CyraTo;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Core.Models;
using Common.Core;
using Common.Infrastructure.Common.Extensions;
using System.Windows;
using PListNet;

namespace BravoRix.Core.Filters
{
    internal partial class EffectParserModel
    {
        /// <summary>
        /// Decides in ParsePresets whether a layer's presets are parsed or recorded as null.
        /// </summary>
        private readonly FilterType _filterType;
        /// <summary>
        /// Shared by all effects of the layer; ParseGroup appends a group only when at least one of
        /// its listed parameter names matched a parsed DTO.
        /// </summary>
        public List<EffectsGroup> EffectsGroups { get; } = new List<EffectsGroup>();

        /// <summary>
        /// Custom numeric format with positive, negative and zero sections: 12.6 shows as "+13",
        /// -3.2 as "-3" and 0 as "0".
        /// </summary>
        private const string HistoryValueFormat = "+0;-0;0";
        /// <summary>
        /// Same sections with up to two decimals, used only when the effect's Name is "Exposure":
        /// 0.456 shows as "+0.46".
        /// </summary>
        private const string HistoryValueFormatExplosure = "+0.##;-0.##;0";

        private readonly IEffectParameterFactory _effectParameterFactory;

        /// <summary>
        /// Translated once per instance and used as history text for on/off style effects.
        /// </summary>
        private readonly string _historyCheckboxCheckedText = TranslatorExtension.Translate("Yes");
        private readonly string _historyCheckboxUncheckedText = TranslatorExtension.Translate("No");

        /// <summary>
        /// Set once in the constructor from the effects array chosen by the info type, in plist
        /// order of effects and, within each effect, in the factory's parameter order.
        /// </summary>
        public List<IEffectDTO> EffectDTOList { get; private set; }
        /// <summary>
        /// Null until the first AddToExpanded call, then a Dictionary&lt;string, object&gt; keyed
        /// by parameter name or "Presets".
        /// </summary>
        public object ExpandedFilterData { get; private set; }

        public EffectParserModel(
            DictionaryNode layerNode,
            FilterType filterType,
            EffectInfoTypeEnum effectInfoType,
            IEffectParameterFactory effectParameterFactory
            )
        {
            _filterType = filterType;
            _effectParameterFactory = effectParameterFactory;
            // Everything else in the class runs from this call, so both fields must be assigned
            // before it.
            EffectDTOList = ParseEffectsParameters(layerNode, effectInfoType);
        }

        /// <summary>
        /// Maps the info type to the plist key of its effects array; an unlisted value falls back
        /// to the normal "Effects" key.
        /// </summary>
        private static string GetEffectNodeName(EffectInfoTypeEnum type)
        {
            switch (type)
            {
                case EffectInfoTypeEnum.Normal:
                    return "Effects";
                case EffectInfoTypeEnum.Raw:
                    return "EffectsRAW";
                case EffectInfoTypeEnum.Img:
                    return "EffectsIMG";
                default:
                    return "Effects";
            }
        }

        private List<IEffectDTO> ParseEffectsParameters(DictionaryNode layerNode, EffectInfoTypeEnum type)
        {
            string effectNodeName = GetEffectNodeName(type);
            return ParseDefaultEffectsParameters(layerNode, effectNodeName);
        }

        /// <summary>
        /// A layer without the key yields an empty list, not null; each array element is expected
        /// to be a dictionary describing one effect.
        /// </summary>
        private List<IEffectDTO> ParseDefaultEffectsParameters(DictionaryNode layerNode, string effectNodeName)
        {
            List<IEffectDTO> effects = new List<IEffectDTO>();

            ArrayNode effectNode = PListParseHelper.GetArrayNode(layerNode, effectNodeName);
            if (effectNode == null)
            {
                return effects;
            }

            foreach (var effectPNode in effectNode)
            {
                effects.AddRange(ParseEffect(effectPNode as DictionaryNode));
            }

            return effects;
        }

        /// <summary>
        /// Looks up the parameter definitions by the effect's Identifier; when the factory has
        /// none, the error is logged and the effect adds no DTOs, groups or presets. Otherwise one
        /// DTO is built per definition, even when the plist has no entry for it, in which case
        /// ParseParameter gets a null node. Groups are read after the DTOs exist because they refer
        /// to them by parameter name.
        /// </summary>
        private List<IEffectDTO> ParseEffect(DictionaryNode node)
        {
            List<IEffectDTO> effects = new List<IEffectDTO>();
            string effectIdentifier = node.GetValue<string>("Identifier");
            List<IMiplParameter> miplParameters = _effectParameterFactory.GetEffectParameters(effectIdentifier);

            if (miplParameters == null)
            {
                Log.Error("Can't find miplParameters for identificator " + effectIdentifier);
                return effects;
            }
            DictionaryNode parametersNode = node.GetValue<DictionaryNode>("Parameters");
            foreach (var miplParameter in miplParameters)
            {
                var paramName = miplParameter.GetName();
                // Picks the parameter's dictionary by exact key match; a missing key or a
                // non-dictionary value gives null.
                DictionaryNode parameterNode = parametersNode?.FirstOrDefault(y => y.Key == paramName).Value as DictionaryNode;
                IEffectDTO effect = ParseParameter(miplParameter, parameterNode, effectIdentifier);
                effects.Add(effect);
            }
            ParsePresets(node);

            // Groups only search this effect's DTOs, so a name belonging to another effect of the
            // layer adds nothing here.
            ParseGroup(node, EffectsGroupType.Spotting, effects);
            ParseGroup(node, EffectsGroupType.Basic, effects);
            ParseGroup(node, EffectsGroupType.Advanced, effects);
            ParseExtendedTabGroup(node, EffectsGroupType.Custom, effects);
            return effects;
        }

        /// <summary>
        /// Each custom tab entry is itself a dictionary with its own group arrays, parsed under the
        /// Basic group key and appended to EffectsGroups. A tab is marked advanced when its
        /// Identifier appears among the parameter strings of this effect's Advanced groups; for
        /// example, an Advanced group listing "Tone" marks the custom tab whose Identifier is
        /// "Tone".
        /// </summary>
        private void ParseExtendedTabGroup(DictionaryNode node, EffectsGroupType groupType, List<IEffectDTO> list)
        {
            ArrayNode customGroupNodes = node.GetValue<ArrayNode>(groupType.GetDescription());
            if (customGroupNodes == null)
            {
                return;
            }
            ArrayNode advancedGroupNodes = node.GetValue<ArrayNode>(EffectsGroupType.Advanced.GetDescription());

            // Flattens the string entries of every Advanced group's Parameters array; groups
            // without that array add nothing, and a missing Advanced key leaves this null so no
            // tab counts as advanced.
            var advancedParameters = advancedGroupNodes != null
                ? advancedGroupNodes.OfType<DictionaryNode>()
                    .SelectMany(x => x.GetValue<ArrayNode>("Parameters") ?? new ArrayNode())
                    .OfType<StringNode>().ToList()
                : null;

            foreach (var pNode in customGroupNodes)
            {
                DictionaryNode groupNode = pNode as DictionaryNode;
                if (groupNode == null)
                {
                    continue;
                }

                string name = groupNode.GetValue<string>("Identifier");
                bool isAdvanced = advancedParameters?.Any(x => x.Value == name) == true;

                ParseGroup(groupNode, EffectsGroupType.Basic, list, isAdvanced);
            }
        }
        /// <summary>
        /// Reads the array under the group type's description key; each dictionary entry with a
        /// Parameters array becomes an EffectsGroup with its name, color and icon, while other
        /// entries are skipped.
        /// </summary>
        private void ParseGroup(
            DictionaryNode node,
            EffectsGroupType groupType,
            List<IEffectDTO> effects,
            bool isAdvanced = false
            )
        {

            ArrayNode groupNodes = node.GetValue<ArrayNode>(groupType.GetDescription());
            if (groupNodes == null)
            {
                return;
            }

            foreach (var pNode in groupNodes)
            {
                DictionaryNode groupNode = pNode as DictionaryNode;
                if (groupNode == null)
                {
                    continue;
                }

                ArrayNode parametersNode = groupNode.GetValue<ArrayNode>("Parameters");
                if (parametersNode == null)
                {
                    continue;
                }


                string groupName = groupNode.GetValue<string>("Name");
                string color = groupNode.GetValue<string>("Color");
                string iconName = groupNode.GetValue<string>("IconName");

                var group = new EffectsGroup(groupName, groupType, color, iconName, isAdvanced);

                // Keeps the order listed in the plist; names with no matching DTO are ignored, a
                // repeated ParamName uses its first match, and one DTO may sit in several groups.
                foreach (var parameter in parametersNode.OfType<StringNode>())
                {
                    var effect = effects.FirstOrDefault(x => x.ParamName == parameter.Value);
                    if (effect != null)
                    {
                        group.AddEffect(effect);
                    }
                }
                if (group.Effects.HasItems())
                {
                    EffectsGroups.Add(group);
                }
            }
        }

        private IEffectDTO ParseParameter(IMiplParameter miplParameter, DictionaryNode node, string effectIdentifier)
        {
            return ParseParameterDefault(miplParameter, node, effectIdentifier);
        }

        /// <summary>
        /// Takes one of three paths after the common values are set. Nonlinear raw parameters get
        /// exponential converters and return early. Curve-like and list types use converters with
        /// an extra factor of 10. All other types scale linearly by the multiplier. In the last two
        /// paths the factory's stored default is converted to the model, and Value falls back to it
        /// when the node has none.
        /// </summary>
        private IEffectDTO ParseParameterDefault(IMiplParameter miplParameter, DictionaryNode node, string effectIdentifier)
        {
            double multiplier = GetMultiplier(node);

            var effect = ParseCommonValues(miplParameter, node, effectIdentifier, multiplier);
            effect.SliderBackgroundList = GetSliderBackground(node);

            // Set here for every type; the nonlinear branch later replaces it with a formatter for
            // the converted UI value.
            InitGetHistoryValueFunc(effect);

            bool isNonLinearForRaw = PListParseHelper.GetValueBooleanNode(node, "NonlinearForRaw");
            effect.IsNonLinearForRaw = isNonLinearForRaw;
            if (effect.IsNonLinearForRaw)
            {
                ParseParameterNonLinearForRaw(effect, node);
                return effect;
            }

            // An option control's value names are stored in the expanded data under the parameter
            // name too, for the filter's items to read; its value stays the chosen index.
            if (effect.EffectType is EffectType.ComboBox or EffectType.ImageComboBox or EffectType.TitledComboBox
                or EffectType.TripleButton or EffectType.RadioButton)
            {
                AddToExpanded(effect.ParamName, PListParseHelper.GetListStringNode(PListParseHelper.GetArrayNode(node, "DiscreteValues")));
            }

            double defaultValue;
            //For filters without numbers field, need create converter to convert:
            //ui value 1.23 -> ios value 1.23 * multiplier -> mipl value (ios value * coefDiscreteValues)
            //       1.23   ->  1.26 ->  12.6
            if ((effect.EffectType == EffectType.Curves)
                || (effect.EffectType == EffectType.Spotting)
                || (effect.EffectType == EffectType.HueChromaCurve)
                || (effect.EffectType == EffectType.PopupMenu)
                || (effect.EffectType == EffectType.List))
            {
                List<string> list = PListParseHelper.GetListStringNode(
                    PListParseHelper.GetArrayNode(node, "DiscreteValues"));
                AddToExpanded(effect.ParamName, list);

                int coefDiscreteValues = 10;
                effect.ConverterToMipl = (effectDTO) =>
                {
                    return (float)(effectDTO.Value * multiplier * coefDiscreteValues);
                };

                // Exact inverse of the stored conversion above: model 1.5 with multiplier 2 is
                // stored as 30, and 30 / 2 / 10 reads back as 1.5.
                effect.ConverterToModel = (miplValue, effectDto) =>
                {
                    return (miplValue / multiplier) / coefDiscreteValues;
                };
            }
            else
            {
                // Stored value is model / multiplier and model is stored * multiplier, so with
                // multiplier 0.5 a model 20 is stored as 40 and read back as 20; the UI shows the
                // model value unchanged.
                effect.ConverterToMipl = (effectDTO) => (float)ConverterToMipl(effectDTO, multiplier);
                effect.ConverterToModel = (miplValue, effectDTO) => ConverterToModel(miplValue, multiplier);
                effect.ConverterFromUIToModel = null;

                effect.ConverterToUI = (modelValue, effectDTO) => modelValue;
            }

            // The factory default is in stored units, so the converter chosen above applies: with
            // multiplier 0.5 a stored default of 40 becomes 20.
            defaultValue = effect.ConverterToModel(miplParameter.GetDefaultValue(), effect);

            // A missing Value means the effect starts at its default.
            double? value = PListParseHelper.GetValue(node, "Value");
            if (value == null)
            {
                value = defaultValue;
            }

            effect.Value = value.Value;
            effect.Default = defaultValue;

            return effect;
        }

        /// <summary>
        /// On/off style effects show the translated Yes for any value above zero and No otherwise,
        /// including negatives; every other type shows the number with a sign.
        /// </summary>
        private void InitGetHistoryValueFunc(IEffectDTO effect)
        {
            var effectType = effect.EffectType;
            if (effectType == EffectType.CheckBox ||
                effectType == EffectType.Switch ||
                effectType == EffectType.ColorPicker)
            {
                effect.GetHistoryValue = (double value) =>
                {
                    return value > 0 ? _historyCheckboxCheckedText : _historyCheckboxUncheckedText;
                };
            }
            else
            {
                var format = effect.Name == "Exposure" ? HistoryValueFormatExplosure : HistoryValueFormat;
                effect.GetHistoryValue = (double value) => value.ToString(format);
            }
        }

        /// <summary>
        /// Replaces the linear converters with an exponential curve through the parameter's stored
        /// minimum, DefaultForNonlinearRaw and maximum. The stored limits are captured before
        /// MinValue and MaxValue are rewritten at the end, so the converters keep the stored range
        /// while the DTO's limits become model values. Default and Value become 0, which
        /// ConverterNonLinearForRawToMipl maps exactly to DefaultForNonlinearRaw.
        /// </summary>
        private static void ParseParameterNonLinearForRaw(
            EffectDTO effect,
            DictionaryNode node
            )
        {
            // Reached only from ParseParameterDefault after IsNonLinearForRaw was set true.
            if (!effect.IsNonLinearForRaw)
            {
                throw new Exception("Wrong use of the converter ConverterNonLinearForRawToMipl");
            }

            // Without the key the curve is anchored at 0.
            double? defaultValue = PListParseHelper.GetValue(node, "DefaultForNonlinearRaw");
            if (defaultValue != null)
            {
                effect.DefaultForNonlinearRaw = defaultValue.Value;
            }
            else
            {
                effect.DefaultForNonlinearRaw = 0;
            }

            double minKelvin = effect.MinValue;
            double maxKelvin = effect.MaxValue;

            effect.ConverterToMipl = (effectDTO) => (float)ConverterNonLinearForRawToMipl(effectDTO.Value, effectDTO.IsNonLinearForRaw, effect.DefaultForNonlinearRaw, minKelvin, maxKelvin);

            effect.ConverterToModel = (miplValue, effectDTO) => ConverterNonLinearForRawToModel(miplValue, effectDTO, effect.DefaultForNonlinearRaw, minKelvin, maxKelvin);
            // Same conversion as ConverterToModel, applied to a UI value, which on this path is in
            // stored units.
            effect.ConverterFromUIToModel = (uiValue, effectDTO) => ConverterNonLinearForRawToModel((float)uiValue, effectDTO, effect.DefaultForNonlinearRaw, minKelvin, maxKelvin);

            // The UI shows the stored value, so this reuses the model-to-stored curve.
            effect.ConverterToUI = (modelValue, effectDTO) => ConverterNonLinearForRawToMipl(modelValue, effectDTO.IsNonLinearForRaw, effect.DefaultForNonlinearRaw, minKelvin, maxKelvin);

            // Formats the stored value with a sign, so a model value mapping to 182.8 shows as
            // "+183".
            effect.GetHistoryValue = (value) => effect.ConverterToUI((float)value, effect).ToString(HistoryValueFormat);
            effect.Default = 0;
            effect.Value = effect.Default;

            effect.MinValue = effect.ConverterToModel((float)effect.MinValue, effect);
            effect.MaxValue = effect.ConverterToModel((float)effect.MaxValue, effect);
        }

        private static double ConverterToModel(float miplValue, double multiplier)
        {
            return miplValue * multiplier;
        }

        private static double ConverterToMipl(IEffectDTO effect, double multiplier)
        {
            return effect.Value / multiplier;
        }

        /// <summary>
        /// Maps the model range -100..100 onto min..defaultVal..max exponentially. With d =
        /// defaultVal and r = (max - d) / (d - min), the result is (max - d)(d - min) / (max + min
        /// - 2d) * (r^(m/100) - 1) + d. For min 0, max 300 and d 100, r is 2 and the factor is 200,
        /// so m = -100 gives 0, m = 0 gives 100, m = 50 gives about 182.8 and m = 100 gives 300. An
        /// exception inside the try yields 0.
        /// </summary>
        private static double ConverterNonLinearForRawToMipl(double modelValue, bool isNonLinearForRaw, double defaultVal, double minValue, double maxValue)
        {
            if (!isNonLinearForRaw)
            {
                throw new Exception("Wrong use of the converter ConverterNonLinearForRawToMipl");
            }
            try
            {
                return ((maxValue - defaultVal) * (defaultVal - minValue)) / (maxValue + minValue - 2 * defaultVal) * (Math.Pow((maxValue - defaultVal) / (defaultVal - minValue), modelValue / 100) - 1) + defaultVal;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// The reverse direction is computed by FiltersHelper with the same default and stored
        /// range captured in ParseParameterNonLinearForRaw; any exception it throws becomes 0.
        /// </summary>
        private static double ConverterNonLinearForRawToModel(float miplValue, IEffectDTO effect, double defaultVal, double minValue, double maxValue)
        {
            if (!effect.IsNonLinearForRaw)
            {
                throw new Exception(string.Concat("Wrong use of the converter ", "ConverterNonLinearForRawToMiplToUI"));
            }
            try
            {
                return FiltersHelper.ConverterNonLinearForRawToModel(miplValue, defaultVal, minValue, maxValue);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// A node without NumberMultiplier scales by 1, leaving stored and model values equal.
        /// </summary>
        private static double GetMultiplier(DictionaryNode node)
        {
            double? multiplierResult = PListParseHelper.GetValue(node, "NumberMultiplier");

            if (multiplierResult == null)
            {
                return 1;
            }

            return multiplierResult.Value;
        }

        private static EffectDependencies ParseEffectDependencies(string condition)
        {
            return new EffectDependencies(LogicalExpressionsParser.ParseToDictionaryExpression(condition));
        }

        /// <summary>
        /// Get slider background from plist file, and return list of rgb colors
        /// </summary>
        private static List<string> GetSliderBackground(DictionaryNode node)
        {
            // A null node, no GradientColors dictionary or no Default array each give null rather
            // than an empty list.
            if (node == null)
            {
                return null;
            }

            DictionaryNode gradientColor = PListParseHelper.GetDictionaryNode(node, "GradientColors");
            if (gradientColor == null)
            {
                return null;
            }

            ArrayNode backgroundNode = PListParseHelper.GetArrayNode(gradientColor, "Default");
            if (backgroundNode == null)
            {
                return null;
            }

            return PListParseHelper.GetListStringNode(backgroundNode);
        }

        /// <summary>
        /// Get offsets from plist file, and return list of offsets
        /// </summary>
        private static List<float> GetOffsets(DictionaryNode node)
        {
            // Follows the same null chain as GetSliderBackground but reads the Positions array
            // instead of Default.
            if (node == null)
            {
                return null;
            }

            DictionaryNode gradientColor = PListParseHelper.GetDictionaryNode(node, "GradientColors");
            if (gradientColor == null)
            {
                return null;
            }

            ArrayNode offsetNode = PListParseHelper.GetArrayNode(gradientColor, "Positions");
            if (offsetNode == null)
            {
                return null;
            }

            return PListParseHelper.GetListRealNode(offsetNode, "Positions");
        }

        /// <summary>
        /// Only the listed filter types keep their parsed presets; any other type with a Presets
        /// array still adds the "Presets" key, with null data. When several effects of a layer
        /// carry Presets, the first one adds the key and later ones only log a warning.
        /// </summary>
        private void ParsePresets(DictionaryNode node)
        {
            object expandedData = null;
            var presetNode = node.GetValue<ArrayNode>("Presets");
            if (presetNode == null)
            {
                return;
            }

            switch (_filterType)
            {
                case FilterType.Black_White:
                case FilterType.Sepia:
                case FilterType.Color_Grading:
                case FilterType.Lookup_amatorka:
                case FilterType.Beautify:
                    expandedData = GetPresets(presetNode);
                    break;
            }
            AddToExpanded("Presets", expandedData);
        }

        /// <summary>
        /// Creates the dictionary on first use. A key already present keeps its first value, and
        /// the new data is dropped with a warning, so the first effect or parameter to register a
        /// name wins.
        /// </summary>
        private void AddToExpanded(string key, object data)
        {
            if (ExpandedFilterData == null)
            {
                ExpandedFilterData = new Dictionary<string, object>();
            }
            var dict = ExpandedFilterData as Dictionary<string, object>;
            if (dict != null)
            {
                if (dict.ContainsKey(key))
                {
                    Log.Warning("Error parsing plist: expanded contains " + key);
                }
                else
                {
                    dict.Add(key, data);
                }
            }
        }

        /// <summary>
        /// Builds PresetFromParameters items in plist order, skipping non-dictionary entries. An
        /// empty or missing Name is replaced by the counter, which counts every added preset, named
        /// or not. A name already taken is skipped without advancing the counter. Example: entries
        /// A, unnamed, A, unnamed give "A", "1" and "2".
        /// </summary>
        private static object GetPresets(ArrayNode node)
        {
            var unnamedPresetsCounter = 0;
            var presets = new List<PresetFromParameters>();
            foreach (var pNode in node)
            {
                DictionaryNode presetNode = pNode as DictionaryNode;
                if (presetNode == null)
                {
                    continue;
                }
                var presetName = PListParseHelper.GetValueStringNode(presetNode, "Name", false);
                presetName = string.IsNullOrEmpty(presetName) ? unnamedPresetsCounter.ToString() : presetName;
                if (presets.Any(x => x.Name == presetName))
                {
                    continue;
                }
                Dictionary<string, double?> presetValues = new Dictionary<string, double?>();
                DictionaryNode parameters = PListParseHelper.GetDictionaryNode(presetNode, "Parameters");
                if (parameters != null)
                {
                    foreach (var nodeEntry in parameters)
                    {
                        DictionaryNode parameterNode = nodeEntry.Value as DictionaryNode;
                        if (parameterNode == null)
                        {
                            continue;
                        }
                        // A parameter without a Value is still recorded, with null.
                        var value = PListParseHelper.GetValue(parameterNode, "Value");
                        presetValues.Add(nodeEntry.Key, value);
                    }
                }
                List<string> sliderBackgroundList = GetSliderBackground(presetNode);
                List<float> offsetList = GetOffsets(presetNode);

                presets.Add(new PresetFromParameters(presetName, presetValues, sliderBackgroundList, offsetList));
                unnamedPresetsCounter++;
            }

            return presets;
        }
    }
}
