/*
 * Drives a RAW denoise filter whose Level triple button starts renders of the current layer. While
 * a render runs, the other controls are disabled, IsAnimationEnable is raised and the masking tab
 * is shown. StartExpand picks up a render already in progress and subscribes to Level and to the
 * masking-tab-unloaded event; StartCollapse undoes both. When the layer reports a finished render,
 * the controls are re-enabled according to whether Level is changed, the view returns to the base
 * masking tab, zoom is raised to at least 1 and the performance log is closed. A composer change
 * resets this state through ResetItems.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics.Loggers;
using Prism.Events;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.ViewModels.BaseEffects;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Events.FiltersCommandEvents;

namespace FenteNo.Filters.Models.Filters
{
    /// <summary>
    /// Модель фильтра Устранение шума
    /// </summary>
    public class DenoiseAIFilterModel : RAWFilterModel
    {
        private const string _levelParamName = "Level";
        /// <summary>
        /// Lowest zoom scale allowed once a render finishes.
        /// </summary>
        private const int _zoomScale = 1;

        private readonly IRenderManager _renderManager;
        private readonly INavigationManager _navigationManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IImageComposerStorage _composerStorage;

        private List<IFilterItem> _filterItems;
        private TripleButtonViewModel _level;
        private SubscriptionToken _token;
        private ILayerModel? _currentLayer = null;

        public event Action AnimationStateChanged;
        public bool IsAnimationEnable { get; private set; }

        public DenoiseAIFilterModel(
            IFilterDTO filter,
            IEffectsFactory effectsFactory,
            IDispatcher dispatcher,
            IEditsManager editsManager,
            IMaskManager maskManager,
            IImageComposerStorage composerStorage,
            IRenderManager renderManager,
            INavigationManager navigationManager,
            IEventAggregator eventAggregator,
            IFiltersAvailabilityProvider filtersAvailabilityProvider,
            IDescriptionInfoProvider descriptionInfoProvider) 
            : base(filter, effectsFactory, dispatcher, editsManager, maskManager, composerStorage, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
        {
            _composerStorage = composerStorage;
            _renderManager = renderManager;
            _navigationManager = navigationManager;
            _eventAggregator = eventAggregator;
            // This subscription lasts for the model's whole life, so a composer switch clears
            // render state even while the filter is collapsed.
            _composerStorage.ComposerChanged += OnComposerChanged;
        }

        /// <summary>
        /// Получение элементов управления фильтром
        /// </summary>
        public override List<IFilterItem> GetFilterItems()
        {
            // The items are stored so GetTripleButtonViewModel and UpdateItemsEnabled can search
            // them later.
            _filterItems = base.GetFilterItems();
            return _filterItems;
        }

        public override void StartExpand() 
        { 
            base.StartExpand();
            IsAnimationEnable = false;
            _currentLayer = _composerStorage?.CurrentImageComposer?.CurrentLayer;
            // The Level control is looked up again on each expand, because only a Level item that
            // is currently shown is picked.
            _level = GetTripleButtonViewModel();
            if (_level is not null && _currentLayer is not null)
            {
                _level.ParamRenderStarted += OnRenderStarted;
                // When the filter reopens during a running render on a RAW filter, isEnabled works
                // out to false because processing is true, so the other controls stay disabled and
                // animation and render tracking resume. Otherwise progress is cleared and the
                // other controls are enabled only when Level is changed.
                var _isProcessed = _currentLayer.EffectRenderInProgress;
                if (IsFilterRaw && _isProcessed)
                {
                    var isEnabled = _level.IsValueChanged && (!_isProcessed);
                    _level.UpdateSelectedButton();
                    UpdateItemsEnabled(isEnabled);
                    if (_isProcessed)
                    {
                        EnableAnimation();
                    }                    
                }
                else
                {
                    _level.UpdateSelectedButtonProgress(false);
                    UpdateItemsEnabled(_level.IsValueChanged);
                }
            }
            AnimationStateChanged?.Invoke();
            _token = _eventAggregator.GetEvent<FilterMaskingTabUnloaded>().Subscribe(OnMaskingUnloaded);
        }

        protected override void SetDTO(IFilterDTO filter)
        {
            base.SetDTO(filter);
            // After a DTO load, the other controls follow whether Level holds a changed value.
            _level = GetTripleButtonViewModel();
            if (_level is not null)
            {
                UpdateItemsEnabled(_level.IsValueChanged);
            }
        }

        public override void StartCollapse() 
        {
            base.StartCollapse();
            if (_level is not null)
            {
                _level.ParamRenderStarted -= OnRenderStarted;
            }

            // Dropping the render-finished handler stops a later completion from touching the
            // controls after collapse.
            if (_currentLayer is not null)
            {
                _currentLayer.ParamRenderFinished -= OnRenderFinished;
            }
            _eventAggregator.GetEvent<FilterMaskingTabUnloaded>().Unsubscribe(_token);
        }

        private void OnRenderStarted()
        {
            UpdateItemsEnabled(false);
            EnableAnimation();
        }

        private TripleButtonViewModel? GetTripleButtonViewModel()
        {
            // Returns null before GetFilterItems has run or when no Level item is shown; Cast
            // throws if a Level item is of another type.
            return _filterItems?.Where(x => x?.GetParamName() == _levelParamName).Cast<TripleButtonViewModel>()
                .FirstOrDefault(x => x.IsShowed);
        }

        private void EnableAnimation()
        {
            if (_currentLayer is not null)
            {
                IsAnimationEnable = true;
                // Subscribes to the layer's completion notice; OnRenderFinished removes it.
                _currentLayer.ParamRenderFinished += OnRenderFinished;
                _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.MaskingTab);
            }
        }

        private void UpdateItemsEnabled(bool isEnabled)
        {          
            // Level stays enabled in every case; only the other items follow isEnabled.
            _level.IsEnabled = true;
            foreach (var filterItem in _filterItems.Except(_level.ToSingleItemList()))
            {
                filterItem.IsEnabled = isEnabled;
                // Color Denoise has one more condition: for a RAW edit of a monochrome layer it is
                // disabled even when isEnabled is true; otherwise it follows isEnabled.
                if (filterItem.GetParamName() == "Color Denoise")
                {
                    var composer = _composerStorage.CurrentImageComposer;
                    var layer = composer?.CurrentLayer;
                    if (layer is not null)
                    {
                        filterItem.IsEnabled &= (!IsEditRaw() || !layer.IsMonochrome);
                    }
                }
            }
        }

        private void OnRenderFinished(string layerId)
        {
            // Notices from other layers are ignored; on the first match the handler detaches
            // itself.
            if (_currentLayer is not null && _currentLayer.Id == layerId)
            {
                _currentLayer.ParamRenderFinished -= OnRenderFinished;                               
                if (_level is not null)
                {                    
                    UpdateItemsEnabled(_level.IsValueChanged);
                    _level.UpdateSelectedButtonProgress(false);                   
                }
                if (IsFilterExpand)
                {
                    IsAnimationEnable = false;
                    AnimationStateChanged?.Invoke();
                    _ = _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.BaseMaskingTab);
                    // A lifted comparison is false when any part of the chain is null, so zoom
                    // changes only for a known scale below 1; for example, 0.5 becomes 1.
                    if (_renderManager?.ImageState?.ImageStateInfo?.Scale < _zoomScale)
                    {
                        _renderManager.ImageState.ZoomScaleChange(_zoomScale);
                    }
                    WriteEndLog();
                }
            }
        }

        private void OnMaskingUnloaded()
        {                     
            // Returns to the masking tab while any Level value still shows progress, so leaving it
            // in the middle of a render is undone.
            if (IsFilterExpand && _level is not null && _level.Values.Any(x => x.IsInProgress))
            {
                _ = _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.MaskingTab);
            }
        }

        private void ResetItems()
        {                      
            // Detaches from the old layer and clears button progress so a render on the previous
            // composer cannot update these controls; the layer is captured again on the next
            // expand.
            if (_currentLayer is not null)
            {               
                _currentLayer.ParamRenderFinished -= OnRenderFinished;
            }
            if (_level is not null)
            {
                UpdateItemsEnabled(true);
                _level.ResetButtonsProgress();
            }
            _currentLayer = null;
        }

        private void OnComposerChanged(IImageComposer composer)
        {
            ResetItems();
        }

        private void WriteEndLog()
        {
            // Ends a performance measurement keyed by the filter's original name; the logger may
            // be null.
            LoggersFactory.CreatePerformanceLogger()?.WriteLogEnd(NameOriginal);
        }
    }
}
