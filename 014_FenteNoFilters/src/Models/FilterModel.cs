/*
 * Keeps the panel-side state of one image filter in step with that filter's edit. Effect models
 * are built from the filter's DTO in the constructor. Parameter, optional-data, opacity,
 * blend-mode and enable changes are written to the DTO and passed to the edits manager. After a
 * write, UpdateEffect refreshes the enabled state of every effect model and recomputes the changed
 * flags, and FilterUpdated tells listeners to redraw. SetDTO swaps in a new DTO after a layer
 * switch, reset or outside edit, updates the existing models in place and re-derives every flag
 * before raising its events.
 */
using CyraTo;
using Prism.Events;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Instruments;
using Common.Core.Storages;
using Common.Filters;
using Common.Filters.Events;
using Common.Filters.Events.FiltersEvents;
using Common.Filters.Interfaces;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.DataModels.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Logics.Loggers;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models.Effects;
using FenteNo.Filters.ViewModels.BaseEffects;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xaml.Behaviors.Core;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.ImageProcessing.Layers.Edits;

namespace FenteNo.Filters.Models;

public class FilterModel : BaseInstrumentModel, IFilterModel
{
    private readonly IEffectsFactory _effectsFactory;
    private readonly IEditsManager _editsManager;
    private readonly IMaskManager _maskManager;
    private readonly IEventAggregator _eventAggregator;

    /// <summary>
    /// True from a preview that turned high resolution off until the next call that asks for it
    /// back, so the edits manager is told only once each way.
    /// </summary>
    private bool _isHighResolutionDisabled;
    private IUserAction _userAction;
    /// <summary>
    /// The current filter state, replaced only through SetDTO. Opacity, blend mode and the enabled
    /// state are written back only when it is a concrete FilterDTO.
    /// </summary>
    private IFilterDTO _filterDTO;

    /// <summary>
    /// Cached by SetIsFilterChanged: true when the effects changed or the edit has a mask.
    /// </summary>
    private bool _isFilterChanged;
    /// <summary>
    /// Cached by SetIsFilterChanged: effect values or edit parameters differ from defaults, with
    /// masks left out.
    /// </summary>
    private bool _isFilterEffectsChanged;

    #region Properties
    protected internal IFilterItemsFactory FilterItemsFactory { get; private set; }

    public bool IsFilterEnabled { get; set; }
    public bool IsFilterApplicable { get; set; }
    public MiplBlendMode BlendMode { get; internal set; }
    internal bool IsBlendModeChanged { get; set; }
    /// <summary>
    /// Built once in the constructor from the DTO's full effect list. Later DTOs update these
    /// models in place instead of rebuilding the list.
    /// </summary>
    protected internal List<IEffectModel> Effects { get; }

    public NavigationToViewEnum MaskMode => _filterDTO.MaskMode;

    public virtual bool CanEnableFilter => true;

    public virtual bool IsMenuVisible => true;

    public virtual bool IsMaskingEnabled => true;

    public virtual event Action<bool> FilterApplicableChanged;

    public virtual string Name => _filterDTO?.Name;

    public virtual string NameOriginal => _filterDTO?.NameOriginal;

    /// <summary>
    /// True is filter is raw
    /// </summary>
    public virtual bool IsFilterRaw { get; private set; }

    /// <summary>
    /// True if layer is raw
    /// </summary>
    public virtual bool IsLayerRaw { get; private set; }
    
    public bool IsLocked { get; private set; }

    public bool IsFilterExpand { get; private set; }

    public override string EditId => _editsManager?.EditId;

    #endregion Properties

    #region Events
    public event Action BeforeValueChanged;

    public event Action FilterUpdated;

    public event Action FilterModelChanged;

    public event Action ValueEffectChanged;

    public event Action NavigateToParentPanel;

    public event Action NavigateFromParentPanel;

    public event Action ExpandStarted;

    public event Action CollapseStarted;

    #endregion Events

    /// <summary>
    /// The filter argument must not be null, since its FilterType goes to the base constructor.
    /// Effects must exist before Init and UpdateDTO run, because UpdateDTO matches the DTO's
    /// effects against these models.
    /// </summary>
    public FilterModel(
        IFilterDTO filter,
        IEffectsFactory effectsFactory,
        IEditsManager editsManager,
        IMaskManager maskManager,
        IFiltersAvailabilityProvider filtersAvailabilityProvider,
        IEventAggregator eventAggregator,
        IDescriptionInfoProvider descriptionInfoProvider)
        : base(
            filter.FilterType,
            filtersAvailabilityProvider,
            eventAggregator,
            descriptionInfoProvider)
    {
        _effectsFactory = effectsFactory;
        _editsManager = editsManager;
        _maskManager = maskManager;
        _eventAggregator = eventAggregator;
        _filterDTO = filter;

        Effects = GetEffects();
        Init();
        UpdateDTO();
    }

    /// <summary>
    /// Points the edits manager at the layer's edit first, so the DTO loaded next holds that
    /// layer's values.
    /// </summary>
    public override void SetEditModel(IEditModel editModel, ILayerModel layerModel)
    {
        _editsManager?.SetEditModel(editModel, layerModel);
        SetDTOForLayer(layerModel);
    }

    private void SetDTOForLayer(ILayerModel layerModel)
    {
        IFilterDTO dto = _editsManager.GetDtoFromEdit(FilterType, layerModel);
        SetDTO(dto);
    }

    #region FilterChanged
    /// <summary>
    /// Set enable or disable filter
    /// </summary>
    protected virtual bool GetFilterEnabled()
    {
        // Reads LayerEnabled from whichever DTO is current, so it must be called after the DTO is
        // set.
        return GetDTO().LayerEnabled == LayerEnabledEnum.LayerOn;
    }

    /// <summary>
    /// Ends a blend mode preview: the mode the filter has is shown again.
    /// </summary>
    internal void LeaveBlendModePreview()
    {
        // Does nothing when there is no DTO or the shown mode already matches the stored one, so
        // FilterUpdated fires only on a real change.
        if (_filterDTO != null && BlendMode != _filterDTO.BlendMode)
        {
            BlendMode = _filterDTO.BlendMode;
            RaiseFilterUpdated();
        }
    }

    protected virtual bool GetFilterApplicable()
    {
        return true;
    }
    #endregion FilterChanged

    /// <summary>
    /// Change effect display mode and set effect optional data value
    /// </summary>
    public void SetOptionalData(IEffectDTO effect, object newValue, HistoryEffectOptionalParameter historyParameter)
    {
        try
        {
            // The effect's Default is cast to float and sent with the new data. A cancelled
            // operation is swallowed, so UpdateEffect is skipped and the models keep their current
            // state.
            _editsManager.SetEffectOptionalDataParameter(effect.EffectName, effect.ParamName, (float)effect.Default, newValue, historyParameter);
            UpdateEffect(effect);
        }
        catch (OperationCanceledException)
        {
        }
    }

    /// <summary>
    /// Preview changes effect display mode and set effect optional data value
    /// </summary>
    public void PreviewSetOptionalData(IEffectDTO effect, object newOptionalData)
    {
        try
        {
            // A null history parameter writes the value without adding a history entry.
            _editsManager.SetEffectOptionalDataParameter(effect.EffectName, effect.ParamName, (float)effect.Default, newOptionalData, null);
            UpdateEffect(effect);
        }
        catch (OperationCanceledException)
        {
        }
    }

    public void PreviewSetEffectParameter(IEffectDTO effect, double value, OverlayPixelsTypeEnum pixelsType = OverlayPixelsTypeEnum.LowResol)
    {
        // High resolution is switched off here and stays off until a call that passes
        // enableHighResolution as true.
        DisableHighResolution();
        SetEffectParameter(effect, value, false, null);
    }

    public void SetEffectParameter(IEffectDTO effect, double newValue, bool enableHighResolution, HistoryEffectParameter historyParameter)
    {
        // Can only turn high resolution back on; passing false leaves it as it is, so low
        // resolution from a preview persists.
        EnableHighResolution(enableHighResolution);

        var effectDTO = effect as EffectDTO;
        // A history parameter forces the write even for an unchanged value, so the commit that
        // ends a preview drag is still recorded. A non-EffectDTO is always skipped; without a
        // history parameter, so is a value close to the current one.
        if (effectDTO != null && (historyParameter != null || effectDTO.Value.IsNotCloseTo(newValue)))
        {
            // The DTO value is set before BeforeValueChanged fires and before GetMiplValue is
            // read, so listeners and the manager both see the new value.
            effectDTO.Value = newValue;
            BeforeValueChanged?.Invoke();
            _editsManager.SetEffectParameter(effect.EffectName, effect.ParamName, effect.GetMiplValue(), historyParameter);
            UpdateEffect(effect);
            // The tutorial action is told only after the write has gone through.
            _userAction?.EffectParameterChanged();
        }
    }

    public void SetEffectParameters(List<Tuple<string, string, float>> effects, HistoryEffectParameters historyParameter)
    {
        // Sends the batch to the edits manager only. GetAndUpdateEffectsList or
        // UpdateEffectsValues update the DTOs and models.
        _editsManager.SetEffectParameters(effects, historyParameter);
    }

    /// <summary>
    /// Shows the opacity slider's value while it is dragged; the filter keeps the value it has.
    /// </summary>
    internal void PreviewUpdateOpacity()
    {
        DisableHighResolution();
        RaiseFilterUpdated();
    }

    /// <summary>
    /// Sets the opacity slider's value (0-100) as the filter's opacity (0-1).
    /// </summary>
    internal void UpdateOpacity()
    {
        var opacity = Effects.OfType<OpacityModel>().FirstOrDefault();
        // Opacity is stored only when an OpacityModel exists and the DTO is a concrete FilterDTO.
        // Otherwise only the high-resolution restore and the redraw happen.
        if (opacity != null && _filterDTO is FilterDTO filterDTO)
        {
            filterDTO.Opacity = opacity.Value / 100;
        }

        // Committing restores high resolution if PreviewUpdateOpacity turned it off.
        EnableHighResolution(true);
        RaiseFilterUpdated();
    }

    /// <summary>
    /// Update effects based filter state
    /// </summary>
    /// <param name="isEnable">Filter state</param>
    /// <summary>
    /// Turns the filter's edit on or off.
    /// </summary>
    public virtual void UpdateEnabled(bool isEnable)
    {
        // The edit is switched first; LayerEnabled is then set on the DTO, which GetFilterEnabled
        // reads on the next SetDTO.
        if (isEnable)
        {
            _editsManager?.EnableEdit();
        }
        else
        {
            _editsManager?.DisableEdit();
        }

        if (_filterDTO is FilterDTO filterDTO)
        {
            filterDTO.LayerEnabled = isEnable ? LayerEnabledEnum.LayerOn : LayerEnabledEnum.LayerOff;
        }

        IsFilterEnabled = isEnable;
        RaiseFilterUpdated();
    }

    public virtual SliderViewModel CreateSliderViewModel(ISliderEffectModel slider, LayerInfo layerInfo)
    {
        return new SliderViewModel(slider, layerInfo);
    }

    protected T GetEffect<T>(string paramName)
        where T : EffectModel
    {
        // Returns the first model of type T with that parameter name, or null if there is none.
        return Effects.OfType<T>().FirstOrDefault(x => x.ParamName == paramName);
    }

    /// <inheritdoc />
    public override bool IsFilterChanged()
    {
        return _isFilterChanged;
    }

    private void SetIsFilterChanged()
    {
        // Effects count as changed if any model reports a changed value or the edit's parameters
        // are not the defaults. A mask only affects the overall flag, so a mask-only change leaves
        // IsFilterEffectsChanged false.
        _isFilterEffectsChanged = Effects.Any(x => x.IsValueChanged) || !GetIsEditHasDefaultParameters();
        _isFilterChanged = _isFilterEffectsChanged || IsFilterMaskExist();
    }

    /// <summary>
    /// Indicates whether filter effects is changed
    /// </summary>
    protected internal virtual bool IsFilterEffectsChanged()
    {
        return _isFilterEffectsChanged;
    }

    /// <summary>
    /// Delete edit
    /// </summary>
    public virtual void Delete()
    {
        try
        {
            // Passes UpdateFilterFromUndoRedo as the callback, then reloads the DTO right away. A
            // cancelled operation leaves the DTO unchanged.
            _editsManager.ResetEdit(UpdateFilterFromUndoRedo, Name);
            SetDTO();
        }
        catch (OperationCanceledException)
        {
        }
    }

    private void UpdateFilterFromUndoRedo(string editId)
    {
        // Callbacks for other edits are ignored, so only this model's edit reloads it.
        if (EditId == editId)
        {
            SetDTO();
        }
    }

    public virtual void NavigateToFilterPanel()
    {
        NavigateToParentPanel?.Invoke();
    }

    public virtual void NavigateFromFilterPanel()
    {
        NavigateFromParentPanel?.Invoke();
    }

    /// <summary>
    /// Method invoked on filter deleted
    /// </summary>
    public virtual void OnDeleted()
    {
    }

    internal void QuickCompareOn()
    {
        // Turns the edit off without touching LayerEnabled or IsFilterEnabled, so QuickCompareOff
        // can restore the view without changing the saved state.
        _editsManager.DisableEdit();
    }

    internal void QuickCompareOff()
    {
        _editsManager.EnableEdit();
    }

    /// <summary>
    /// Reset effects to default values
    /// </summary>
    public virtual void Reset()
    {
        // Resets the models only. Neither the edit nor the DTO is written here.
        Effects.ForEach(x => x.Reset());
    }

    public virtual void SetBlendMode(MiplBlendMode blendMode, bool isChangedByUser = false)
    {
        try
        {
            // The same mode does nothing and raises no event. Only a user change is stored in the
            // DTO, flagged as changed when it is not Normal. Other calls change only the shown
            // BlendMode, which LeaveBlendModePreview later restores from the DTO.
            if (BlendMode != blendMode )
            {
                BlendMode = blendMode;
                if (isChangedByUser && _filterDTO is FilterDTO filterDTO)
                {
                    filterDTO.BlendMode = blendMode;
                    filterDTO.IsBlendModeChanged = blendMode != MiplBlendMode.Normal;
                    IsBlendModeChanged = filterDTO.IsBlendModeChanged;
                }

                RaiseFilterUpdated();
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    internal bool CanPasteMask()
    {
        return _maskManager.CanPasteMask();
    }

    public IFilterDTO GetDTO()
    {
        return _filterDTO;
    }

    #region Edits

    #region LayerInfo

    /// <summary>
    /// Check if current layer exist filter and if the filter all people
    /// </summary>
    /// <returns>True if current layer is all people group</returns>
    protected bool IsCurrentLayerInAllPeopleGroup()
    {
        return _editsManager.IsCurrentLayerInAllPeopleGroup();
    }

    #endregion LayerInfo

    #region Filters

    /// <summary>
    /// Set filter properties
    /// </summary>
    /// <param name="filter">New filter</param>
    protected virtual void SetDTO(IFilterDTO filter)
    {
        // Order matters: the raw flags are read and the effect models updated before the changed
        // flags are computed. Both events fire last, so listeners see the complete state. The
        // filter argument must not be null.
        _filterDTO = filter;

        SetIsRaw();
        UpdateDTO();
        SetIsFilterChanged();

        IsFilterEnabled = GetFilterEnabled();
        IsFilterApplicable = GetFilterApplicable();
        BlendMode = filter.BlendMode;
        IsBlendModeChanged = filter.IsBlendModeChanged;
        RaiseFilterModelChanged();
        RaiseFilterUpdated();
    }


    protected void SetDTO()
    {
        // Loads the DTO of whatever edit the edits manager currently points at.
        var dto = _editsManager.GetDtoFromEdit(FilterType);
        SetDTO(dto);
    }

    /// <summary>
    /// Check if filter and layers is raw
    /// </summary>
    protected void SetIsRaw()
    {
        IsFilterRaw = _editsManager.IsFilterRaw;
        IsLayerRaw = _editsManager.IsLayerRaw;
    }

    protected void SetIsLocked()
    {
        IsLocked = _editsManager.IsEditLocked;
    }

    #endregion Filters

    #region Effects

    /// <summary>
    /// Get effect by name
    /// </summary>
    /// <param name="paramName">Effect name</param>
    /// <returns>Found effect</returns>
    public EffectModel GetEffect(string paramName)
    {
        // Includes hidden effects; the overload that also takes effectName skips them.
        return Effects.FirstOrDefault(x => x.ParamName == paramName) as EffectModel;
    }

    public EffectModel GetEffect(string paramName, string effectName)
    {
        return Effects.Where(x => !x.IsHidden).FirstOrDefault(x => x.ParamName == paramName && x.EffectName == effectName) as EffectModel;
    }

    public IEffectDTO GetEffectDTO(string paramName, string effectName)
    {
        // Case-insensitive search over the DTO's effect list rather than the models.
        return GetFullListEffects().FirstOrDefault(e => e.ParamName.EqualsIgnoreCase(paramName) && e.EffectName.EqualsIgnoreCase(effectName));
    }

    public OptionalDataModel<T> GetOptionalData<T>(string paramName)
        where T : class
    {
        return Effects.OfType<OptionalDataModel<T>>().FirstOrDefault(x => x.ParamName == paramName);
    }
    #endregion Effects

    public object GetExpandedFilterData(string key, LayerInfo layerInfo)
    {
        var filterType = _filterDTO.FilterType;
        return FilterExpandedCollection.GetFilterExpandedData(layerInfo, filterType, key);
    }

    #endregion Edits

    #region FilterChanged

    /// <summary>
    /// Init filter properties
    /// </summary>
    private void Init()
    {
        try
        {
            // With no DTO, the flags keep their defaults.
            if (_filterDTO == null)
            {
                return;
            }

            IsFilterEnabled = GetFilterEnabled();
            IsFilterApplicable = GetFilterApplicable();
            BlendMode = _filterDTO.BlendMode;
            IsBlendModeChanged = _filterDTO.IsBlendModeChanged;

            SetIsLocked();
        }
        catch (Exception ex)
        {
            // A failure is logged, not thrown, so construction continues. Properties after the
            // failing step keep their defaults.
            Log.Warning(ex);
        }
    }

    protected List<IEffectDTO> GetFullListEffects()
    {
        return _filterDTO.GetFullListEffects();
    }

    #endregion FilterChanged

    #region Methods

    /// <summary>
    /// Update difference filter parameters
    /// </summary>
    private void UpdateDTO()
    {
        // Each DTO effect is matched to its model by CompareEffects. The values are copied in,
        // then that model's enabled state is refreshed against the whole list. DTO effects with no
        // matching model are skipped.
        var effects = GetFullListEffects();

        foreach (var effect in effects)
        {
            var model = Effects.FirstOrDefault(x => CompareEffects(x, effect));
            model?.UpdateModel(effect);

            if (model == null)
            {
                continue;
            }

            model.UpdateEnabled(effects);
        }
    }

    /// <summary>
    /// Update subscribers about filter changes
    /// </summary>
    public void RaiseFilterUpdated()
    {
        FilterUpdated?.Invoke();
    }

    /// <summary>
    /// Notify subscribers about filter model properties changes
    /// </summary>
    private void RaiseFilterModelChanged()
    {
        FilterModelChanged?.Invoke();
    }

    #endregion Methods

    #region Masks
    /// <summary>
    /// Completely paints mask in white, masking the object
    /// </summary>
    public void FillFilterMask()
    {
        _maskManager?.FillMask();
    }

    /// <summary>
    /// Inverts the mask
    /// </summary>
    public void InvertFilterMask()
    {
        _maskManager?.InvertMask();
    }

    /// <summary>
    /// Cancels masking
    /// </summary>
    public void ClearFilterMask()
    {
        _maskManager?.ClearMask();
    }

    public void CopyFilterMask()
    {
        _maskManager.CopyMask();
    }

    public void PasteFilterMask()
    {
        _maskManager.PasteMask();
    }

    public void ShowHideMask(bool isShow)
    {
        SetMaskVisibleSetting(isShow);
        _maskManager.SetShowMask(isShow);
    }

    public void SetMaskVisibleSetting(bool isVisible)
    {
        Settings.IsMaskVisible = isVisible;
    }
    /// <summary>
    /// Check if filter mask modified
    /// </summary>
    /// <returns>True if mask modified</returns>
    public bool IsFilterMaskExist()
    {
        return _editsManager.GetIsEditHasMask();
    }

    public bool GetIsEditHasDefaultParameters()
    {
        return _editsManager.GetIsEditHasDefaultParameters();
    }


    /// <summary>
    /// Stop effects state dumping
    /// </summary>
    public void StopDumpStates()
    {
        _editsManager.StopDumpStates();
    }

    /// <summary>
    /// Start effects state dumping
    /// </summary>
    public void StartDumpStates()
    {
        _editsManager.StartDumpStates();
    }
    #endregion Masks

    public virtual void UpdateEffect(IEffectDTO effect)
    {
        var effects = GetFullListEffects();
        // Every model, not just the changed one, is refreshed against the full effect list.
        Effects.ForEach(x => x.UpdateEnabled(effects));

        GetDTO().ChangeState();
        SetIsFilterChanged();
    }

    public override void PrepareModelForEditMask()
    {
        // Reports a mask edit to the user action if one is set.
        _userAction?.MaskChanged();
    }

    /// <summary>
    /// Tells the user's changes of the filter's parameters and mask to the action (a tutorial
    /// step watching them); null stops telling.
    /// </summary>
    public void SetUserAction(IUserAction userAction)
    {
        _userAction = userAction;
    }

    /// <summary>
    /// Takes the filter's values again from its edit, which changed outside the panel.
    /// </summary>
    public override void OnEditUpdated()
    {
        SetDTO(_editsManager.GetDtoFromEdit(FilterType));
    }

    public void SetFilterItemsFactory(IFilterItemsFactory filterItemsFactory)
    {
        FilterItemsFactory = filterItemsFactory;
    }

    public virtual List<IFilterItem> GetFilterItems()
    {
        return FilterItemsFactory.GetFilterItems();
    }

    public virtual void StartExpand()
    {
        IsFilterExpand = true;
       ExpandStarted?.Invoke();
    }

    public virtual void OnFinishedCollapse()
    {
    }

    public virtual void StartCollapse()
    {
        IsFilterExpand = false;
        CollapseStarted?.Invoke();
    }

    public override void NavigateToSunRays()
    {
        // Publishes this model through the event aggregator as the parameter of a
        // SunLightRaysFilterChanged event.
        _eventAggregator.GetEvent<SunLightRaysFilterChanged>()
            .Publish(new FilterChangedParameters(this));
    }

    /// <summary>
    /// Returns texture model of filter
    /// </summary>
    /// <exception cref="NullReferenceException"></exception>
    protected ITextureDataModel GetTexture()
    {
        // Throws when no ITextureDataModel effect is named Texture; the message names the concrete
        // model type.
        var textureModel = Effects.OfType<ITextureDataModel>().FirstOrDefault(x => x.ParamName == "Texture");
        var exceptionText = $"{nameof(textureModel)} is null in {GetType()}";

        return textureModel.OrThrowIfNull(exceptionText);
    }

    protected static bool CompareEffects(IEffectModel source, IEffectDTO destination)
    {
        // All three must match, so a hidden effect and a visible one with the same names map to
        // different models.
        return source.ParamName == destination.ParamName 
            && source.EffectName == destination.EffectName 
            && source.IsHidden == destination.IsHidden;
    }

    #region Effects

    private List<IEffectModel> GetEffects()
    {
        return GetFullListEffects().Select(CreateEffect).ToList();
    }

    private IEffectModel CreateEffect(IEffectDTO effect)
    {
        return _effectsFactory.CreateEffect(effect, this);
    }
    #endregion Effects

    protected void RaiseCheckInitItems()
    {
    }

    /// <summary>
    /// For example, {dtoA: 30} sets dtoA.Value to 30, refreshes the models and returns (EffectName,
    /// ParamName, GetMiplValue at 30). Keys that are not EffectDTO are skipped and left out of the
    /// result. The edit itself is not written; the tuples have the shape SetEffectParameters takes.
    /// </summary>
    public List<Tuple<string, string, float>> GetAndUpdateEffectsList(Dictionary<IEffectDTO, double> effectsValues)
    {
        var effectsList = new List<Tuple<string, string, float>>();

        foreach (var effectValue in effectsValues)
        {
            if (effectValue.Key is EffectDTO effectDTO)
            {
                effectDTO.Value = effectValue.Value;
                UpdateEffect(effectValue.Key);
                effectsList.Add(new Tuple<string, string, float>(effectDTO.EffectName, effectDTO.ParamName, effectValue.Key.GetMiplValue()));
            }
        }

        return effectsList;
    }

    public void UpdateEffectsValues(Dictionary<IEffectDTO, double> effectsValues)
    {
        // Same as GetAndUpdateEffectsList but builds no tuple list.
        foreach (var effectValue in effectsValues)
        {
            if (effectValue.Key is EffectDTO effectDTO)
            {
                effectDTO.Value = effectValue.Value;
                UpdateEffect(effectValue.Key);
            }
        }
    }

    public List<Tuple<string, string, float>> GetEffectsList(Dictionary<IEffectDTO, double> oldEffectsValues)
    {
        var effectsList = new List<Tuple<string, string, float>>();

        if (oldEffectsValues != null)
        {
            foreach (var effectValue in oldEffectsValues)
            {
                if (effectValue.Key is EffectDTO effectDTO)
                {
                    // GetMiplValue reads each key's current value, not the double stored in the
                    // dictionary. A null dictionary gives an empty list.
                    effectsList.Add(new Tuple<string, string, float>(effectDTO.EffectName, effectDTO.ParamName, effectValue.Key.GetMiplValue()));
                }
            }
        }

        return effectsList;
    }

    private void EnableHighResolution(bool enableHighResolution)
    {
        // Calls the manager only when a preview had disabled high resolution, so repeated preview
        // events switch it once each way.
        if (_isHighResolutionDisabled && enableHighResolution)
        {
            _editsManager.EnableHighResolution();
            _isHighResolutionDisabled = false;
        }
    }

    private void DisableHighResolution()
    {
        if (!_isHighResolutionDisabled)
        {
            _editsManager.DisableHighResolution();
            _isHighResolutionDisabled = true;
        }
    }

    #region IDisposable

    public virtual void Dispose()
    {
    }

    #endregion IDisposable
}
