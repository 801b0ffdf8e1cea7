/*
 * Drives a deblur filter with three controls: a Level triple button, a deblur-type combobox and a
 * face-enhance checkbox. While the current layer renders, the controls stay disabled and an
 * animation flag stays raised. GetFilterItems must run first, because it finds the three controls
 * that StartExpand subscribes to and StartCollapse unsubscribes from. A Level render, or a type or
 * face-enhance change made after Level was changed, goes through OnRenderStarted, which counts the
 * parameters to render, disables the controls and opens the masking tab. Each render-finished
 * notice lowers the count, and at zero the controls come back and the view returns to the base
 * masking tab.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Managers;
using Prism.Events;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.ViewModels.BaseEffects;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Events.FiltersCommandEvents;

namespace FenteNo.Filters.Models.Filters
{
    /// <summary>
    /// Модель фильтра Исправление дрожания
    /// </summary>
    public class DeblurAIFilterModel : FilterModel
    {
        private const string _levelParamName = "Level";
        private const string _faceEnhanceName = "FaceEnhance";
        private const string _typeParamName = "DeblurType";

        private readonly INavigationManager _navigationManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IImageComposerStorage _composerStorage;

        private List<IFilterItem> _filterItems;
        private TripleButtonViewModel? _level;
        private ComboboxViewModel? _deblurType;
        private CheckboxViewModel? _faceEnhance;
        /// <summary>
        /// Token for the FilterMaskingTabUnloaded subscription, taken in StartExpand and released
        /// in StartCollapse.
        /// </summary>
        private SubscriptionToken? _maskingTabSubscriptionToken;
        /// <summary>
        /// Layer captured at expand time; render-finished notices are matched against its Id.
        /// </summary>
        private ILayerModel? _currentLayer = null;
        /// <summary>
        /// Type and face-enhance values at the last render, expand or delete; a change is counted
        /// only when the current value differs from these.
        /// </summary>
        private double _lastDeblurTypeValue;
        private double _lastFaceEnhanceValue;
        /// <summary>
        /// Number of parameter renders still pending: one for a Level render, plus one for each
        /// changed type or face-enhance value; OnRenderFinished releases the controls when it
        /// reaches zero.
        /// </summary>
        private int _paramsToRenderCount = 0;

        /// <summary>
        /// Raised whenever IsAnimationEnabled may have changed, so the view can refresh its
        /// progress animation.
        /// </summary>
        public event Action? AnimationStateChanged;
        public bool IsAnimationEnabled { get; private set; }

        public DeblurAIFilterModel(
            IFilterDTO filter,
            IEffectsFactory effectsFactory,
            IEditsManager editsManager,
            IMaskManager maskManager,
            IImageComposerStorage composerStorage,
            INavigationManager navigationManager,
            IEventAggregator eventAggregator,
            IFiltersAvailabilityProvider filtersAvailabilityProvider,
            IDescriptionInfoProvider descriptionInfoProvider)
            : base(filter, effectsFactory, editsManager, maskManager, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
        {
            _composerStorage = composerStorage;
            _navigationManager = navigationManager;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Получение элементов управления фильтром
        /// </summary>
        public override List<IFilterItem> GetFilterItems()
        {
            // Each match is cast, so an item with one of these parameter names must be of the
            // expected view-model type; the type and face-enhance controls start detached from the
            // parent filter value until Level is applied.
            _filterItems = base.GetFilterItems();
            _level = _filterItems.Where(x => x?.GetParamName() == _levelParamName).Cast<TripleButtonViewModel>().FirstOrDefault();
            _faceEnhance = _filterItems.Where(x => x?.GetParamName() == _faceEnhanceName).Cast<CheckboxViewModel>().FirstOrDefault();
            _faceEnhance.SetIsValueAffectsParent(false, false);
            _deblurType = _filterItems.Where(x => x?.GetParamName() == _typeParamName).Cast<ComboboxViewModel>().FirstOrDefault();
            _deblurType.SetIsValueAffectsParent(false, false);            
            return _filterItems;
        }

        public override void StartExpand()
        {
            base.StartExpand();
            IsAnimationEnabled = false;
            // The layer is null when no composer or layer is current; then the Level handler is
            // not attached and no render tracking happens.
            _currentLayer = _composerStorage?.CurrentImageComposer?.CurrentLayer;
            if (_deblurType is not null)
            {
                _deblurType.ValueApplied += OnDeblurTypeValueApplied;                
            }
            if (_faceEnhance is not null)
            {
                _faceEnhance.ValueApplied += OnFaceEnhancerValueApplied;                
            }
            if (_level is not null && _currentLayer is not null)
            {                
                // Controls are re-enabled and the Level button's progress is cleared on every
                // expand with a layer, dropping state left from an earlier session.
                UpdateItemsEnabled(true);
                _level.ParamRenderStarted += OnLevelValueApplied;
                _level.UpdateSelectedButtonProgress(false);
            }
            AnimationStateChanged?.Invoke();
            _maskingTabSubscriptionToken =
                _eventAggregator.GetEvent<FilterMaskingTabUnloaded>().Subscribe(OnMaskingUnloaded);
            // Baselines are reset so that only changes made during this expansion count toward a
            // render.
            _paramsToRenderCount = 0;
            _lastDeblurTypeValue = _deblurType?.Value ?? 0;
            _lastFaceEnhanceValue = _faceEnhance?.Value ?? 0;
        }

        public override void StartCollapse()
        {
            // Detaches the handlers attached in StartExpand; the layer's render-finished handler
            // is dropped too, so a render ending after collapse no longer touches the controls.
            base.StartCollapse();
            _deblurType.ValueApplied -= OnDeblurTypeValueApplied;
            _level.ParamRenderStarted -= OnLevelValueApplied;
            _faceEnhance.ValueApplied -= OnFaceEnhancerValueApplied;
            _level.UpdateSelectedButtonProgress(false);
            _level.ResetSelection();

            if (_currentLayer is not null)
            {
                _currentLayer.ParamRenderFinished -= OnRenderFinished;
            }
            _eventAggregator.GetEvent<FilterMaskingTabUnloaded>().Unsubscribe(_maskingTabSubscriptionToken);
        }

        /// <summary>
        /// The filter counts as changed when a tracked effect differs or a mask exists.
        /// </summary>
        public override bool IsFilterChanged() => IsFilterEffectsChanged() || IsFilterMaskExist();

        /// <summary>
        /// Deblur type and face enhance are left out, so changing only those two leaves the filter
        /// unchanged.
        /// </summary>
        protected internal override bool IsFilterEffectsChanged() =>
            Effects
            .Where(x => x.ParamName != _faceEnhanceName && x.ParamName != _typeParamName)
            .Any(x => x.IsValueChanged);         

        private void OnLevelValueApplied()
        {
            // One count for the Level render itself; OnRenderStarted then adds one for each
            // changed type or face-enhance value. From here on, both secondary controls affect the
            // parent, with isNeedSetValues set.
            _paramsToRenderCount++;
            OnRenderStarted();
            SetIsValueAffectsParent(true, true);
        }

        private void OnDeblurTypeValueApplied()
        {
            // With no applied Level there is nothing to re-render, so the new type value is only
            // kept; it still differs from the baseline and is counted when Level is next applied.
            if (!_level.IsValueChanged)
            {
                return;
            }
            // Reapplying the value already rendered starts no render.
            if (_lastDeblurTypeValue == _deblurType?.Value)
            {
                return;
            }
            // Shows progress on the selected Level button because the effect is rendered again
            // with the new type.
            _level.UpdateSelectedButtonProgress(true);
            OnRenderStarted();
            AnimationStateChanged?.Invoke();
        }

        private void OnFaceEnhancerValueApplied()
        {
            // Same guards as the type handler, but the Level button's progress indicator is not
            // set here.
            if (!_level.IsValueChanged)
            {
                return;
            }
            if (_lastFaceEnhanceValue == _faceEnhance?.Value)
            {
                return;
            }
            OnRenderStarted();
            AnimationStateChanged?.Invoke();
        }

        private void OnRenderStarted()
        {
            // Example: Level is applied (count 1) with the type changed since the last render and
            // face enhance unchanged, giving count 2, so two render-finished notices are needed
            // before the controls are released. The baselines then move to the current values so
            // the same change is not counted twice.
            if (_deblurType.Value != _lastDeblurTypeValue)
            {
                _paramsToRenderCount++;
            }
            if (_faceEnhance.Value != _lastFaceEnhanceValue)
            {
                _paramsToRenderCount++;
            }
            _lastDeblurTypeValue = _deblurType.Value;
            _lastFaceEnhanceValue = _faceEnhance.Value;
            UpdateItemsEnabled(false);
            EnableAnimation();
        }

        /// <summary>
        /// With no current layer nothing would report completion, so the flag stays off and no
        /// navigation happens. The handler is removed before it is added, so repeated render starts
        /// leave a single subscription.
        /// </summary>
        private void EnableAnimation()
        {
            if (_currentLayer is not null)
            {
                IsAnimationEnabled = true;
                _currentLayer.ParamRenderFinished -= OnRenderFinished;
                _currentLayer.ParamRenderFinished += OnRenderFinished;
                _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.MaskingTab);
            }
        }

        private void UpdateItemsEnabled(bool isEnabled)
        {
            _level.IsEnabled = isEnabled;
            if (_deblurType is not null)
            {
                _deblurType.IsEnabled = isEnabled;
            }
            if (_faceEnhance is not null)
            {
                _faceEnhance.IsEnabled = isEnabled;
            }
        }

        private void OnRenderFinished(string layerId)
        {                       
            // The count drops on every notice, whatever layer id it carries; the controls are
            // released only for the captured layer and only once no renders are pending.
            _paramsToRenderCount--;
            if (_currentLayer is not null && 
                _currentLayer.Id == layerId &&
                _paramsToRenderCount == 0)
            {
                _currentLayer.ParamRenderFinished -= OnRenderFinished;
                if (_level is not null)
                {
                    UpdateItemsEnabled(true);
                    _level.UpdateSelectedButtonProgress(false);                    
                }
                // The animation flag and the move back to the base masking tab are updated only
                // while the filter is expanded.
                if (IsFilterExpand)
                {
                    IsAnimationEnabled = false;
                    AnimationStateChanged?.Invoke();
                    _ = _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.BaseMaskingTab);
                }                
            }
        }

        protected override void SetDTO(IFilterDTO filter)
        {
            base.SetDTO(filter);
            // After a DTO load, type and face-enhance values affect the parent only when Level
            // holds a changed value.
            SetIsValueAffectsParent(_level.IsValueChanged);
        }

        public override void Delete()
        {
            base.Delete();
            // Deleting the filter clears the pending render count and takes the current control
            // values as the new baseline.
            _paramsToRenderCount = 0;
            _lastDeblurTypeValue = _deblurType?.Value ?? 0;
            _lastFaceEnhanceValue = _faceEnhance?.Value ?? 0;
        }

        /// <summary>
        /// Applies the same flags to both secondary controls, skipping any that were not found.
        /// </summary>
        private void SetIsValueAffectsParent(bool isValueAffectsParent, bool isNeedSetValues = false)
        {
            _faceEnhance?.SetIsValueAffectsParent(isValueAffectsParent, isNeedSetValues);
            _deblurType?.SetIsValueAffectsParent(isValueAffectsParent, isNeedSetValues);
        }

        private void OnMaskingUnloaded()
        {                       
            // Leaving the masking tab while the layer is still rendering an effect sends the view
            // straight back to it, so the progress stays visible until OnRenderFinished navigates
            // away.
            if (IsFilterExpand &&
                _currentLayer is not null &&
                _currentLayer.EffectRenderInProgress)
            {
                _ = _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.MaskingTab);
            }
        }
    }
}
