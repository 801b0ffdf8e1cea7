/*
 * Drives a preset combobox for one named effect. It loads the presets stored with the filter,
 * lists them as entries, and keeps CurrentPreset matched to the effect's live parameter values.
 * Any change to a tracked parameter re-runs the match, which falls back to "Custom" when no preset
 * fits. Applying a preset writes only the differing parameters through the filter model, with old
 * and new values bundled for history. Translated captions map back to preset names through a
 * dictionary built at construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.DataModels.History;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;
using Prism.Commands;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels.Base;
using Common.Core.DataModels.Layers;

namespace FenteNo.Filters.ViewModels
{
    public class PresetsComboboxViewModel : BaseFilterItem
    {
        private readonly FilterModel _filterModel;
        /// <summary>
        /// Entries with this name stay untranslated, so the separator is keyed by the literal name.
        /// </summary>
        private const string SeparatorName = "separator";
        /// <summary>
        /// Preset that counts as current when every tracked parameter sits at its default value.
        /// </summary>
        private static string DefaultValuesPresetName => "Mauve";

        private readonly List<EffectModel> _presetEffects;

        private Dictionary<string, string> _presets;
        private DelegateCommand<PresetFromParamsViewModel> _applyPresetCommand;

        private readonly List<PresetFromParameters> _layerPresets;

        public ObservableCollection<PresetFromParamsViewModel> PresetNames { get; set; }

        public PresetFromParamsViewModel CurrentPreset { get; private set; }

        public int CurrentPresetIndex => GetCurrentIndex();

        public ICommand ApplyPresetCommand =>
            _applyPresetCommand ?? (_applyPresetCommand =
                new DelegateCommand<PresetFromParamsViewModel>(ApplyPresetCommandExecute));

        private readonly string _effectName = "MIPLBlueHourEffect";

        public PresetsComboboxViewModel(FilterModel filterModel)
        {
            _filterModel = filterModel;
            // Presets must load before the entries and the caption map are built from them.
            // UpdateLayerInfo runs last, because matching needs both the presets and the tracked
            // effects.
            _layerPresets = GetPresets();
            _presetEffects = GetEffects().ToList();
            PresetNames = GetPresetsFromParams().ToObservableCollection();
            SubscribePresetEffectsChanged();
            InitPresets();
            UpdateLayerInfo();
        }

        private List<PresetFromParameters> GetPresets()
        {
            // Falls back to an empty list when the data is missing or has another type.
            return _filterModel.GetExpandedFilterData("Presets", DefaultLayerInfo.JpgLayerInfo) as
                       List<PresetFromParameters> ?? new List<PresetFromParameters>();
        }

        private void InitPresets()
        {
            _presets = new Dictionary<string, string>();
            foreach (var preset in _layerPresets)
            {
                var translatedName = GetTranslatedPresetName(preset.Name);
                // Add throws ArgumentException when two presets share a translated caption, e.g.
                // two separator entries.
                _presets.Add(translatedName, preset.Name);
            }
        }

        private static string GetTranslatedPresetName(string presetName)
        {
            return presetName == SeparatorName ? SeparatorName: presetName.Translate();
        }

        private int GetCurrentIndex()
        {
            // Returns -1 when no entry has the current name, e.g. while CurrentPreset is "Custom".
            return PresetNames.ToList()
                .FindIndex(x => x.OriginalName == CurrentPreset.OriginalName);
        }

        public void UpdateLayerInfo()
        {
            // A fresh "Custom" object is created, so the following match always starts from the
            // name "Custom".
            CurrentPreset = new PresetFromParamsViewModel("Custom", new SolidColorBrush());

            UpdateCurrentPresetName();

            RaisePropertyChanged(nameof(PresetNames));
            RaisePropertyChanged(nameof(CurrentPreset));
            RaisePropertyChanged(nameof(CurrentPresetIndex));
        }

        private IEnumerable<PresetFromParamsViewModel> GetPresetsFromParams()
        {
            return _layerPresets.Select(preset => new PresetFromParamsViewModel(preset.Name, preset.Background)).ToList();
        }

        private void UpdateCurrentPresetName()
        {
            var oldPresetName = CurrentPreset.OriginalName;
            CurrentPreset.OriginalName = "Custom";
            CurrentPreset.Background = null;
            // Presets are checked in list order, and the first match wins.
            foreach (var preset in _layerPresets.OrEmptyIfNull())
            {
                // The default-values preset is matched by comparing all tracked effects with their
                // defaults, not by its own parameters.
                if (preset.Name == DefaultValuesPresetName && IsDefaultValuesPreset())
                {
                    CurrentPreset.OriginalName = preset.Name;
                    CurrentPreset.Background = preset.Background;
                    break;
                }

                if (preset.Preset == null)
                    continue;

                // Parameters with null values are ignored, and a preset with no valued parameters
                // never matches.
                var filterEffects = preset.Preset.Where(ec => ec.Value != null).ToList();

                if (filterEffects.Count == 0)
                    continue;

                var isPresetMatch = true;

                foreach (var kvp in filterEffects)
                {
                    var effect = _filterModel.GetEffect(kvp.Key, _effectName);
                    // A parameter the filter does not have disqualifies the preset.
                    if (effect == null)
                    {
                        isPresetMatch = false;
                        break;
                    }

                    // Amount is never compared, so a preset matches whatever the overall amount
                    // is.
                    if (effect.ParamName == "Amount")
                        continue;

                    if (kvp.Value != null)
                    {
                        isPresetMatch = effect.Value.IsCloseTo((double) kvp.Value);
                    }

                    if (!isPresetMatch)
                        break;
                }

                if (!isPresetMatch)
                    continue;

                CurrentPreset.OriginalName = preset.Name;
                CurrentPreset.Background = preset.Background;
                break;
            }

            // Notifications are skipped only when a named preset stays current. For example,
            // staying on one preset across edits raises nothing, while staying "Custom" raises
            // both.
            if (oldPresetName == CurrentPreset.OriginalName && CurrentPreset.OriginalName != "Custom") return;

            RaisePropertyChanged(nameof(CurrentPreset));
            RaisePropertyChanged(nameof(CurrentPresetIndex));
        }

        private void ApplyPresetCommandExecute(PresetFromParamsViewModel preset)
        {
            // The entry is resolved through its translated caption. Null entries, unknown captions
            // and the already current preset are ignored.
            if (preset != null && _presets.TryGetValue(preset.Caption, out var presetId) &&
                preset.OriginalName != CurrentPreset.OriginalName)
                ApplyPreset(presetId, preset.Caption);
        }

        private void ApplyPreset(string presetId, string presetName)
        {
            try
            {
                // An unknown preset id returns without any change.
                if (presetId == null || _layerPresets == null || _layerPresets.All(x => x.Name != presetId))
                    return;

                // A preset without parameters, such as the default-values one, sets the tracked
                // effects to their defaults.
                var preset = _layerPresets.First(x => x.Name == presetId).Preset ?? GetDefaultValuesPreset();

                var oldEffectsValues = new Dictionary<IEffectDTO, double>();
                var newEffectsValues = new Dictionary<IEffectDTO, double>();

                // Only values that differ are collected. For example, a preset Temperature of 10
                // when the effect is already 10 is skipped.
                foreach (var kvp in preset.Where(ec => ec.Value != null))
                {
                    var effect = _filterModel.GetEffectDTO(kvp.Key, _effectName);

                    if (effect == null)
                        continue;

                    if (kvp.Value == null)
                        continue;

                    if (effect.Value.IsCloseTo((double) kvp.Value))
                        continue;

                    oldEffectsValues.Add(effect, effect.Value);
                    newEffectsValues.Add(effect, (double) kvp.Value);
                }

                // The list of old values is built before GetAndUpdateEffectsList runs, and both
                // lists go into one history entry.
                var effectValueList = _filterModel.GetEffectsList(oldEffectsValues);
                var effects = _filterModel.GetAndUpdateEffectsList(newEffectsValues);
                _filterModel.SetEffectParameters(effects,
                    new HistoryEffectParameters(effects, effectValueList));

                // Only the name changes here; the background keeps its previous brush.
                CurrentPreset.OriginalName = presetId;
                RaisePropertyChanged(nameof(CurrentPreset));
                RaisePropertyChanged(nameof(CurrentPresetIndex));
            }
            catch (OperationCanceledException)
            {
            }
        }

        private bool IsDefaultValuesPreset()
        {
            // Approximate comparison of each tracked effect's value with its default; an empty
            // list counts as all defaults.
            return _presetEffects.All(effect => effect.Value.IsCloseTo(effect.DefaultValue));
        }

        /// <summary>
        /// A fixed set of thirteen parameters of the one effect. They drive default detection, the
        /// default-values preset and the change subscriptions.
        /// </summary>
        private IEnumerable<EffectModel> GetEffects()
        {
            yield return _filterModel.GetEffect("Amount", _effectName);
            yield return _filterModel.GetEffect("SkyExposure", _effectName);
            yield return _filterModel.GetEffect("Temperature", _effectName);
            yield return _filterModel.GetEffect("Tint", _effectName);
            yield return _filterModel.GetEffect("DawnAmount", _effectName);
            yield return _filterModel.GetEffect("DawnSize", _effectName);
            yield return _filterModel.GetEffect("DawnTemperature", _effectName);
            yield return _filterModel.GetEffect("DawnTint", _effectName);
            yield return _filterModel.GetEffect("DawnExpAmount", _effectName);
            yield return _filterModel.GetEffect("SceneShade", _effectName);
            yield return _filterModel.GetEffect("Relighting Saturation", _effectName);
            yield return _filterModel.GetEffect("Relight Human", _effectName);
            yield return _filterModel.GetEffect("Feathering", _effectName);
        }

        private Dictionary<string, double?> GetDefaultValuesPreset()
        {
            Dictionary<string, double?> dictionary = new Dictionary<string, double?>();
            foreach (var effect in _presetEffects)
            {                
                // Each default becomes a preset value under the effect's parameter name; a
                // repeated name would throw on Add.
                dictionary.Add(effect.ParamName, effect.DefaultValue);
            }

            return dictionary;
        }

        private void SubscribePresetEffectsChanged()
        {
            foreach (var effect in _presetEffects)
            {
                // Each tracked parameter change re-runs preset matching through
                // EffectOnValueChanged.
                effect.ValueChanged += EffectOnValueChanged;
            }
        }

        private void EffectOnValueChanged()
        {
            UpdateCurrentPresetName();
        }
    }
}
