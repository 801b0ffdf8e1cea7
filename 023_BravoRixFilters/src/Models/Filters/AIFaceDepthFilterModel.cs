/*
 * Drives a face-depth lighting filter with up to five numbered lights. The "Order" optional data
 * holds the active light numbers, newest first. AddLight and RemoveLight write a new order and
 * store it in _previousValues beforehand, so OnOrderValueChanged only rebuilds the light tabs and
 * republishes light spots when the order differs from what this model last produced or loaded.
 * _lightTab is set only by GetFilterItems, and OnDeleted, RefreshLightSpots, SetCurrentTab and the
 * order handler dereference it. Position changes go through SetLightPosition, which keeps a
 * before-snapshot for the history entry and reapplies values through UpdateValuesAfterUndoRedo.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.History;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Events.StudioLightEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Filters;
using Common.Localizer.Helpers;
using Prism.Events;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.Models.Effects;
using FenteNo.Filters.ViewModels;
using FenteNo.Filters.ViewModels.BaseEffects;
using BravoRix.Filters.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace BravoRix.Filters.Models.Filters;

public class AIFaceDepthFilterModel : FilterModel
{
    /// <summary>
    /// Lights are numbered 0 to LightCount - 1, and _allLights holds these candidates for
    /// NextLight.
    /// </summary>
    private const int LightCount = 5;
    private readonly IPathsProvider _pathsProvider;
    private readonly ICacheManager _cacheManager;
    private readonly IDispatcher _dispatcher;
    private readonly IDialogCreator _dialogCreator;
    private readonly IEditsManager _editsManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly IImageOperationManager _imageOperationManager;
    private readonly EffectModel _exposure;
    private readonly EffectModel _smooth;
    private readonly EffectModel _lightContrast;
    /// <summary>
    /// Active light numbers stored as floats, with index 0 holding the most recently added light.
    /// </summary>
    private readonly OptionalDataModel<List<float>> _order;
    private readonly IList<LightTextureLoaderViewModel> _lightTextureLoaders = new List<LightTextureLoaderViewModel>();
    private readonly List<int> _allLights = Enumerable.Range(0, LightCount).ToList();
    /// <summary>
    /// Effect values of a light captured at the first position update after the last saved history
    /// step. They are used as the "before" state of the next entry and are cleared when an entry is
    /// saved or a DTO is set.
    /// </summary>
    private List<Tuple<string, string, float>> _historyLightData;
    /// <summary>
    /// Baseline order used by OnOrderValueChanged. It is null while SetDTO runs, so order changes
    /// raised during loading are ignored.
    /// </summary>
    public List<float> _previousValues;
    private LightTabViewModel _lightTab;

    public IReadOnlyCollection<float> Order => _order.Value;

    public Action HistoryStepChanged { get; set; }

    public AIFaceDepthFilterModel(
        IFilterDTO filter,
        IEffectsFactory effectsFactory,
        IEditsManager editsManager,
        IMaskManager maskManager,
        IImageComposerStorage imageComposerStorage,
        IFiltersAvailabilityProvider filtersAvailabilityProvider,
        IEventAggregator eventAggregator,
        IDescriptionInfoProvider descriptionInfoProvider,
        ICacheManager cacheManager,
        IPathsProvider pathsProvider,
        IDispatcher dispatcher,
        IImageOperationManager imageOperationManager,
        IDialogCreator dialogCreator
    )
        : base(filter, effectsFactory, editsManager, maskManager, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
    {
        _imageOperationManager = imageOperationManager;
        _eventAggregator = eventAggregator;
        _pathsProvider = pathsProvider;
        _cacheManager = cacheManager;
        _dispatcher = dispatcher;
        _editsManager = editsManager;
        _dialogCreator = dialogCreator;
        _order = GetOptionalData<List<float>>("Order");
        _order.ValueChanged += OnOrderValueChanged;
        _exposure = GetEffect("Exposure");
        _smooth = GetEffect("FilterRadius");
        _lightContrast = GetEffect("Light Contrast");
    }

    private void OnOrderValueChanged()
    {
        // Skips orders this model has just written and anything raised while the baseline is null.
        // Example: with a baseline of [2, 0], an undo that restores [0] differs, so the tabs are
        // rebuilt and the spots republished.
        if (_previousValues is not null && !_previousValues.SequenceEqual(_order.Value))
        {
            _dispatcher.Invoke(() =>
            {
                _lightTab.InitializeTabs();
                RefreshLightSpots();
            });
            _previousValues = _order.Value;
        }
    }

    protected override void SetDTO(IFilterDTO filter)
    {
        // Nulling the baseline before base.SetDTO suppresses the order handler while the new DTO
        // loads. The copy taken afterwards becomes the new baseline, and any pending position
        // snapshot belonging to the old state is dropped.
        _previousValues = null;
        base.SetDTO(filter);
        UpdateEnablingCommonSliders();
        _previousValues = new List<float>(_order.Value);
        _historyLightData = null;
    }

    public override void UpdateEffect(IEffectDTO effect)
    {
        // Slider enabling depends on the Amount effect of a single active light, so it is
        // recomputed after every effect update.
        base.UpdateEffect(effect);
        UpdateEnablingCommonSliders();
    }

    public override void OnDeleted()
    {
        // Resets every texture loader, rebuilds the tabs and re-syncs each tab's texture position
        // control before the base deletion runs.
        _lightTextureLoaders.ForEachNullSafe(textureLoader =>
        {
            textureLoader.Reset();
        });
        _lightTab.InitializeTabs();
        foreach (LightViewModel tab in _lightTab.Tabs)
        {
            SetTextureCurrentPosition(tab);
        }
        base.OnDeleted();
    }

    public void Subscribe()
    {
        _imageOperationManager.ImageHistoryStepChanged += OnImageHistoryStepChanged;
    }

    public void Unsubscribe()
    {
        _imageOperationManager.ImageHistoryStepChanged -= OnImageHistoryStepChanged;
    }

    public void RefreshLightSpots()
    {
        // Publishes the current tabs as light spots so subscribers can redraw them.
        _eventAggregator.GetEvent<Initializing>().Publish(new StudioLightInitializingEventArgs
        {
            LightSpots = _lightTab.Tabs
        });
    }

    public void StartAddLight()
    {
        // Paired with FinishAddLight; calls made between the two fall inside one transaction of
        // the image operation manager.
        _imageOperationManager.StartTransaction();
    }

    public void FinishAddLight()
    {
        _imageOperationManager.FinishTransaction();
    }

    public void AddLight(int number)
    {
        // The number is prepended and the baseline is updated before the write, so the change
        // handler ignores this change. Example: [3] with AddLight(1) gives [1, 3], saved to
        // history.
        List<float> newOrder = TurnOnLight(number);
        _previousValues = new List<float>(newOrder);
        _order.UpdateValue(newOrder, saveToHistory: true);
    }

    public void RemoveLight(int number)
    {
        // Removes the first occurrence only. A number that is not present leaves the order
        // unchanged, but the order is still written with history.
        List<float> newOrder = TurnOffLight(number);
        _previousValues = new List<float>(newOrder);
        _order.UpdateValue(newOrder, saveToHistory: true);
    }

    public void SetCurrentTab(int index)
    {
        // Selects the tab whose Index matches. If none matches, SelectedTab becomes null and no
        // position re-sync happens.
        if (_lightTab?.SelectedTab?.Index != index)
        {
            _lightTab.SelectedTab = _lightTab.Tabs.FirstOrDefault(i => i.Index == index);
        }

        if (_lightTab.SelectedTab is not null)
        {
            SetTextureCurrentPosition(_lightTab.SelectedTab);
        }
    }

    public int NextLight()
    {
        // The int candidates are compared against float entries through implicit conversion.
        var orderedEnumerable = _allLights
            .Where(x => !_order.Value.Contains(x))
            ?.OrderBy(y => y);
        // Returns -1 when all five lights are active. Otherwise it returns the smallest free
        // number; for example, the order [0, 2] gives 1.
        if (!orderedEnumerable.Any())
        {
            return -1;
        }
        return orderedEnumerable.FirstOrDefault();

    }

    private List<float> TurnOnLight(int number)
    {
        var order = new List<float>(_order.Value);
        order.Insert(0, number);

        return order;
    }

    public void SetLightPosition(
        int lightIndex,
        Point newPosition,
        bool saveToHistory)
    {
        // An unknown index yields a null light, which the other overload ignores.
        LightViewModel light = _lightTab.Tabs.FirstOrDefault(i => i.Index == lightIndex);
        SetLightPosition(light, newPosition, saveToHistory);
    }

    public void SetLightPosition(
        LightViewModel light,
        Point newPosition,
        bool saveToHistory)
    {
        if (light is not null)
        {
            // Repeated calls with saveToHistory false only apply values and keep the first
            // snapshot. A call with true writes one history entry from that snapshot to the new
            // values, then clears the snapshot.
            _historyLightData ??= GetEffectsList(GetCurrentLightData(light));
            var newLightData = GetNewLightData(light, newPosition);
            List<Tuple<string, string, float>> parameters = GetAndUpdateEffectsList(newLightData);
            HistoryEffectParameters historyParameters = saveToHistory ? new HistoryEffectParameters(
                                       parameters,
                                       _historyLightData,
                                       historyActionCallback: UpdateValuesAfterUndoRedo,
                                       actionText: TranslatorExtension.Translate("Position")) : null;
            SetEffectParameters(parameters, historyParameters);
            if (saveToHistory)
            {
                _historyLightData = null;
            }
        }
    }

    public void UpdateEnablingCommonSliders()
    {
        bool isEnabled = GetCommonSlidersEnabling();
        _exposure.RaiseIsEnabledChanged(isEnabled);
        _smooth.RaiseIsEnabledChanged(isEnabled);
        _lightContrast.RaiseIsEnabledChanged(isEnabled);
    }

    private bool GetCommonSlidersEnabling()
    {
        // The sliders are disabled only when exactly one light is active and its Amount_n effect
        // exists and is unchanged. Example: the order [2] with Amount_2 untouched gives false.
        bool isEnabled = true;
        if (_order.Value.Count == 1)
        {
            EffectModel amount = GetEffect($"Amount_{_order.Value[0]}");
            if (amount is not null
                    && amount.IsValueChanged == false)
            {
                isEnabled = false;
            }
        }

        return isEnabled;
    }

    private List<float> TurnOffLight(int number)
    {
        var order = new List<float>(_order.Value);
        order.Remove(number);

        return order;
    }

    public override List<IFilterItem> GetFilterItems()
    {
        // Caches the first light tab and forwards its LightChanged to LightSpotChanged. For each
        // light, it inserts a texture loader at the front of the light's first enabling switch. It
        // then replaces the matching pair of angle sliders with a single position control.
        var filterItems = base.GetFilterItems();

        var lightTab = filterItems.OfType<LightTabViewModel>();

        _lightTab = lightTab.FirstOrDefault();
        if (_lightTab is not null)
        {
            _lightTab.LightChanged += (_, e) =>
            {
                _eventAggregator.GetEvent<LightSpotChanged>().Publish(e);
            };
        }

        foreach (LightTabViewModel tab in lightTab.OrEmptyIfNull())
        {
            List<LightViewModel> lights = tab.AllLights;
            // count is the light's position in AllLights, so light k binds to Texture_k,
            // TextureAngleV_k and TextureAngleH_k.
            for (int count = 0; count < lights.Count; count++)
            {
                var textureComposite = lights[count].Items.OfType<ItemsEnablingSwitchViewModel>().FirstOrDefault();
                var textureLoader = new LightTextureLoaderViewModel(GetTextureModel(count), _pathsProvider, _cacheManager, _dispatcher, _dialogCreator);
                // The loader is kept even when the light has no enabling switch, so OnDeleted
                // still resets it.
                _lightTextureLoaders.Add(textureLoader);
                textureComposite?.Items?.Insert(0, textureLoader);

                var textureViewModels = textureComposite?.Items?.OfType<BaseEffectViewModel>().ToList();

                if (textureViewModels is not null)
                {
                    string textureNameV = $"TextureAngleV_{count}";
                    string textureNameH = $"TextureAngleH_{count}";

                    var textureViewModelV = textureViewModels.FirstOrDefault(x => x.Caption.Contains(textureNameV));
                    var textureViewModelH = textureViewModels.FirstOrDefault(x => x.Caption.Contains(textureNameH));
                    // Both angle sliders must be found; if only one is found, both stay as
                    // separate sliders and no position control is added.
                    if (textureViewModelH is not null && textureViewModelV is not null)
                    {
                        textureComposite?.Items?.Remove(textureViewModelV);
                        textureComposite?.Items?.Remove(textureViewModelH);

                        var texturePositionViewModel = new TexturePositionViewModel(
                            this,
                            textureNameV,
                            textureNameH);

                        // Initialized from the current values before being shown.
                        texturePositionViewModel.SetCurrentPosition();

                        textureComposite?.Items?.Add(texturePositionViewModel);
                    }
                }
            }
        }

        return filterItems;
    }

    private OptionalDataModel<string> GetTextureModel(int count)
    {
        // Each light index must have a Texture_n optional data entry, otherwise building the items
        // throws.
        return GetOptionalData<string>($"Texture_{count}") ?? throw new Exception("textureModel is null in AIFaceDepthFilterModel");
    }

    private void SetTextureCurrentPosition(LightViewModel tab)
    {
        var texture = tab.Items.OfType<ItemsEnablingSwitchViewModel>().FirstOrDefault();
        if (texture is not null)
        {
            var texturePositions = texture.Items.OfType<TexturePositionViewModel>().FirstOrDefault();

            texturePositions?.SetCurrentPosition();
        }
    }

    private void OnImageHistoryStepChanged(string stepName)
    {
        // Relays every image history step while subscribed; the step name is not passed on.
        HistoryStepChanged?.Invoke();
    }

    private void UpdateValuesAfterUndoRedo(string editId, List<Tuple<string, string, float>> parameters)
    {
        // History callback that ignores entries belonging to other edits. Each tuple's second item
        // names an effect in the current DTO and its third item is the value. Unknown names are
        // skipped, and the values are applied, positions updated and spots republished only when
        // at least one name matched.
        if (editId == EditId)
        {
            var effectValues = new Dictionary<IEffectDTO, double>();
            parameters.ForEach(x =>
            {
                var effect = GetDTO().GetEffect(x.Item2);
                if (effect is not null)
                {
                    effectValues.Add(effect, x.Item3);
                }
            });
            if (effectValues.Any())
            {
                UpdateEffectsValues(effectValues);
                _lightTab.AllLights.ForEach(x => x.UpdateLightPosition());

                RefreshLightSpots();
            }
        }
    }

    private Dictionary<IEffectDTO, double> GetNewLightData(
        LightViewModel light,
        Point position)
    {
        // A null light gives an empty dictionary rather than an exception.
        if (light is null)
        {
            return new Dictionary<IEffectDTO, double>();
        }

        return light.GetNewLightData(position);
    }

    private Dictionary<IEffectDTO, double> GetCurrentLightData(
        LightViewModel light)
    {
        if (light is null)
        {
            return new Dictionary<IEffectDTO, double>();
        }

        return light.GetCurrentLightData();
    }
}
