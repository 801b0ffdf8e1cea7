/*
 * Manages preset selection and pixel picking for one layer, based on the Temperature and Tint
 * effects of one named effect. The constructor reads those two effects, subscribes to their
 * ValueChanged, loads the layer's presets from the filter model and maps each translated preset
 * name to its stored name. Applying a preset writes only the values that differ from the current
 * ones. Every effect change re-runs UpdateCurrentPresetName, which reports the first matching
 * preset, or the translated "Custom" when none matches. SetTemperatureTintFromPixel writes both
 * values from a sampled pixel and converts the temperature first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common.Core.DataModels;
using Common.Filters;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Prism.Commands;
using FenteNo.Filters.ViewModels.Base;
using FenteNo.Filters.Models;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.ImageProcessing;
using Common.ImageProcessing.Primitives;
using Common.Core.Models.Filters;
using Common.Infrastructure;
using Common.MVVM;
using Path = System.IO.Path;
using Common.Settings.FeaturesDiscoverability;

namespace FenteNo.Filters.ViewModels
{
    public class ColorPickerViewModel : BaseFilterItem
    {
        /// <summary>
        /// Presets with this name are kept untranslated, both in the map and in the list.
        /// </summary>
        private const string SeparatorName = "separator";

        private const string TemperatureParam = "Temperature";
        private const string TintParam = "Tint";

        /// <summary>
        /// This preset is matched and applied using each effect's default value, not stored values.
        /// </summary>
        private static string DefaultValuesPresetName => "As Shot";

        public ICommand ApplyPresetCommand => _applyPresetCommand ?? (_applyPresetCommand = new DelegateCommand<string>(ApplyPresetCommandExecute, ApplyPresetCommandCanExecute));

        public ObservableCollection<string> PresetNames
        {
            get
            {
                // Builds a new collection from the map's keys, which are translated names, each
                // time it is read; it is empty if the map has not been built.
                var presets = _presets?.Keys;
                return new ObservableCollection<string>(presets ?? Enumerable.Empty<string>());
            }
        }

        public string CurrentPresetName { get; private set; }

        /// <summary>
        /// Gives -1 when the current name is not in the list, for example "Custom" when no preset
        /// has that translated name.
        /// </summary>
        public int CurrentPresetIndex => PresetNames?.IndexOf(CurrentPresetName) ?? -1;

        public bool? IsShowPickerChecked
        {
            get
            {
                return _isShowPickerChecked;
            }
            set
            {
                SetProperty(ref _isShowPickerChecked, value);
            }
        }


        /// <summary>
        /// Set only while UpdateCurrentPresetName raises the CurrentPresetIndex notification;
        /// ApplyPresetCommandCanExecute returns false during that window.
        /// </summary>
        private bool _isAutoChange;

        private readonly FilterModel _filterModel;
        private bool? _isShowPickerChecked;

        private Dictionary<string, string> _presets;
        private DelegateCommand<string> _applyPresetCommand;
        private readonly List<EffectModel> _presetEffects;
        private readonly LayerInfo _layerInfo;
        private readonly string _effectName;
        private readonly List<PresetFromParameters> _layerPresets;

        public ColorPickerViewModel(FilterModel filterModel, LayerInfo layerInfo, string effectName)
        {
            _filterModel = filterModel;
            _effectName = effectName;
            // Exactly two entries, Temperature first and then Tint; these are the only effects
            // that SetEffectValue will write.
            _presetEffects = GetEffects().ToList();
            _layerInfo = layerInfo;
            SubscribePresetEffectsChanged();
            // Presets must be loaded before InitPresets and UpdateCurrentPresetName, because both
            // read _layerPresets.
            _layerPresets = GetPresets(layerInfo);
            InitPresets();
            UpdateLayerInfo();
            UpdateCurrentPresetName();
        }

        public override bool GetIsVisible(LayerInfo layerInfo)
        {
            // Visible only for the layer given to the constructor, compared with ==.
            return layerInfo == _layerInfo;
        }

        private List<PresetFromParameters> GetPresets(LayerInfo layerInfo)
        {
            // Gives an empty list when the expanded data is not a List<PresetFromParameters>,
            // which includes null.
            return _filterModel.GetExpandedFilterData("Presets", layerInfo) is List<PresetFromParameters> presets
                ? presets
                : new List<PresetFromParameters>();
        }

        private IEnumerable<EffectModel> GetEffects()
        {
            yield return _filterModel.GetEffect(TemperatureParam, _effectName);
            yield return _filterModel.GetEffect(TintParam, _effectName);
        }

        private void InitPresets()
        {
            _presets = new Dictionary<string, string>();

            foreach (var preset in _layerPresets)
            {
                var presetUiName = GetTranslatedPresetName(preset.Name);
                // Dictionary.Add throws ArgumentException if two presets share a translated name,
                // for example two separator entries.
                _presets.Add(presetUiName, preset.Name);
            }
        }

        private void ApplyPresetCommandExecute(string presetUiName)
        {
            // Looks up the stored preset name for the chosen display name; an unknown display name
            // does nothing.
            if (_presets.TryGetValue(presetUiName, out var presetName) && presetName != CurrentPresetName)
            {
                ApplyPreset(presetName, presetUiName);
            }
        }

        private bool ApplyPresetCommandCanExecute(string presetUiName)
        {
            return presetUiName != null
                   && !_isAutoChange;
        }

        public void UpdateLayerInfo()
        {
            // Clears the picker toggle, then recomputes the matching preset and notifies the list,
            // the name and the index.
            IsShowPickerChecked = false;
            UpdateCurrentPresetName();

            RaisePropertyChanged(nameof(PresetNames));
            RaisePropertyChanged(nameof(CurrentPresetName));
            RaisePropertyChanged(nameof(CurrentPresetIndex));
        }

        public void OnNavigationToModuleChanged(NavigationToViewEnum view)
        {
            // The picker is checked only while the color picker container view is the one
            // navigated to.
            IsShowPickerChecked = view == NavigationToViewEnum.ColorPickerContainerView;
        }

        private Dictionary<string, double?> GetDefaultValuesPreset()
        {
            Dictionary<string, double?> defaultValuesPreset = new();
            foreach (var effect in _presetEffects)
            {
                defaultValuesPreset.Add(effect.ParamName, effect.DefaultValue);
            }

            return defaultValuesPreset;
        }

        private bool IsDefaultValuesPreset()
        {
            // True only when every tracked effect is within IsCloseTo of its default value.
            return _presetEffects.All(effect => effect.Value.IsCloseTo(effect.DefaultValue));
        }

        private void SubscribePresetEffectsChanged()
        {
            foreach (var effect in _presetEffects)
            {
                effect.ValueChanged += EffectOnValueChanged;
            }
        }

        private void EffectOnValueChanged()
        {
            UpdateCurrentPresetName();
        }

        private void UpdateCurrentPresetName()
        {
            var currentPresetName = CurrentPresetName;
            // Starts from "Custom"; the presets are checked in list order and the first match
            // wins.
            CurrentPresetName = TranslatorExtension.Translate("Custom");
            foreach (var preset in _layerPresets.OrEmptyIfNull())
            {
                if (preset.Name == DefaultValuesPresetName && IsDefaultValuesPreset())
                {
                    CurrentPresetName = TranslatorExtension.Translate(DefaultValuesPresetName);
                    break;
                }

                if (preset.Preset != null)
                {
                    // Only entries that have a value are compared, so a preset without any values
                    // never matches.
                    var validPreset = preset.Preset.Where(x => x.Value.HasValue).ToList();
                    if (validPreset.Count != 0)
                    {
                        var equals = true;
                        foreach (var effect in validPreset)
                        {
                            // If the filter has no effect with this key, the preset does not
                            // match.
                            var currentEffect = _filterModel.GetEffect(effect.Key, _effectName);
                            if (currentEffect == null)
                            {
                                equals = false;
                                break;
                            }

                            if (effect.Value != null)
                            {
                                // The flag is overwritten for each entry, but the loop stops at
                                // the first mismatch. For example, the preset {Temperature: 10,
                                // Tint: null} matches when Temperature is close to 10, whatever
                                // Tint is.
                                equals = currentEffect.Value.IsCloseTo(effect.Value.Value);
                            }

                            if (!equals)
                            {
                                break;
                            }
                        }

                        if (equals)
                        {
                            CurrentPresetName = TranslatorExtension.Translate(preset.Name);
                            break;
                        }
                    }
                }
            }

            // Notifies only on a real change. The index notification is wrapped in _isAutoChange
            // so that the selection update it causes cannot re-apply a preset.
            if (currentPresetName != CurrentPresetName)
            {
                RaisePropertyChanged(nameof(CurrentPresetName));
                _isAutoChange = true;
                RaisePropertyChanged(nameof(CurrentPresetIndex));
                _isAutoChange = false;
            }
        }

        private void ApplyPreset(string presetId, string presetName)
        {
            try
            {
                // Returns without changes when the id is null, when no presets are loaded, or when
                // no preset has this id.
                if (presetId == null || _layerPresets == null || _layerPresets.All(x => x.Name != presetId))
                {
                    return;
                }

                var selectPreset = presetId == DefaultValuesPresetName
                    ? GetDefaultValuesPreset()
                    : _layerPresets.First(x => x.Name == presetId).Preset;
                // All differences are collected before any value is written, so each comparison
                // uses the values from before the preset is applied.
                var filteredPreset = new List<(IEffectDTO, double)>();

                foreach (var preset in selectPreset.Where(x => x.Value.HasValue))
                {
                    var effect = _filterModel.GetEffectDTO(preset.Key, _effectName);
                    if (effect != null)
                    {
                        if (preset.Value.HasValue)
                        {
                            if (!effect.Value.IsCloseTo(preset.Value.Value))
                            {
                                filteredPreset.Add((effect, preset.Value.Value));
                            }
                        }
                    }
                }

                foreach (var effect in filteredPreset)
                {
                    // Keys other than Temperature and Tint are ignored by SetEffectValue.
                    SetEffectValue(effect.Item1.ParamName, effect.Item2);
                }

                // The chosen name is set explicitly after the writes, so it replaces whatever
                // UpdateCurrentPresetName worked out from the ValueChanged events.
                CurrentPresetName = presetName;
                RaisePropertyChanged(nameof(CurrentPresetName));
                RaisePropertyChanged(nameof(CurrentPresetIndex));
            }
            catch (OperationCanceledException)
            {
            }
        }

        private static string GetTranslatedPresetName(string presetName)
        {
            return presetName == SeparatorName ? SeparatorName : TranslatorExtension.Translate(presetName);
        }

        private void SetEffectValue(string paramName, double newValue)
        {
            // Only the two tracked effects can be written. After the model is updated, the
            // EffectModel's value and its visual value are both taken from the DTO's resulting
            // value.
            var effectModel = _presetEffects.FirstOrDefault(x => x.ParamName == paramName);
            if (effectModel != null)
            {
                var effectDTO = _filterModel.GetEffectDTO(paramName, _effectName);
                if (effectDTO != null)
                {
                    _filterModel.SetEffectParameter(effectDTO, newValue, true, null);
                    effectModel.UpdateValue(effectDTO.Value, true);
                    effectModel.SetVisualValue(effectDTO.Value);
                }
            }
        }

        public void SetTemperatureTintFromPixel(TemperatureTint temperatureTint)
        {
            // Invalid samples are ignored. Tint is written as sampled, and temperature is
            // converted first.
            if (temperatureTint.IsValid)
            {
                SetEffectValue(TemperatureParam, GetUITemperatureValue(temperatureTint.Temperature));
                SetEffectValue(TintParam, temperatureTint.Tint);
            }
        }

        private double GetUITemperatureValue(double temperatureMiplValue)
        {
            var temperatureFilterDto = _filterModel?.GetEffectDTO(TemperatureParam, _effectName);
            // Uses the Temperature DTO's own converter when it has one; when the filter model, the
            // DTO or the converter is missing, it falls back to FiltersHelper's picker conversion.
            var value = temperatureFilterDto?.ConverterFromUIToModel?.Invoke(temperatureMiplValue, temperatureFilterDto);

            return value ?? FiltersHelper.ConvertTemperatureForPickerToModel((float)temperatureMiplValue);
        }
    }
}
