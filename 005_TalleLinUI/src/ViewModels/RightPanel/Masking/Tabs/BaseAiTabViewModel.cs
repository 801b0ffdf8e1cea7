/*
 * Base for masking tabs that wait on AI results. It tracks whether results have arrived, exposes
 * that as IsInProgress, and swaps the center panel to the AI masking view while the tab is open.
 * The MaskCleared subscription lives only from OnNavigateTo to OnNavigateFrom and calls the
 * subclass's ResetTabState. Subclasses call OnAiMaskingReceived when results land and
 * CleanPreviousResults to drop them. A change of the current layer also drops them.
 */
using System.Collections.Generic;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces.Instruments;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Localizer.Helpers;
using Prism.Events;

namespace TalleLin.UI.ViewModels.RightPanel.Masking.Tabs;

public abstract class BaseAiTabViewModel : BaseMaskingTabContent
{
    private readonly IImageComposerStorage _composerStorage;
    private readonly INavigationManager _navigationManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly ICurrentInstrumentStorage _instrumentStorage;
    /// <summary>
    /// False until OnAiMaskingReceived runs; CleanPreviousResults sets it back to false.
    /// </summary>
    private bool _aiMaskObjectsAreReady;
    private SubscriptionToken _maskClearedSubscription;
    
    protected abstract void ResetTabState();

    public virtual string ProgressText => TranslatorExtension.Translate("Our AI is just getting ready");
    
    /// <summary>
    /// True from construction or a reset until the first result arrives.
    /// </summary>
    public virtual bool IsInProgress => !_aiMaskObjectsAreReady;
    
    public BaseAiTabViewModel(MaskingType type,
        IImageComposerStorage composerStorage,
        INavigationManager navigationManager,
        IEventAggregator eventAggregator,
        ICurrentInstrumentStorage instrumentStorage) 
        : base(type, navigationManager, composerStorage, instrumentStorage)
    {
        _composerStorage = composerStorage;
        _navigationManager = navigationManager;
        _eventAggregator = eventAggregator;
        _instrumentStorage = instrumentStorage;
        // Switching layers discards any results through CleanPreviousResults, which subclasses
        // extend with their own clean-up.
        _composerStorage.CurrentLayerChanged += OnCurrentLayerChanged;
    }

    public override void OnNavigateTo()
    {
        SetCurrentMaskingType();
        _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.AiMaskingCenterPanel);
        // Each visit subscribes again; any earlier subscription is removed first so only one is
        // active at a time. Leaving the tab removes it as well.
        _eventAggregator.GetEvent<MaskCleared>().Unsubscribe(_maskClearedSubscription);
        _maskClearedSubscription = _eventAggregator.GetEvent<MaskCleared>().Subscribe(ResetTabState);
    }
    
    public override void OnNavigateFrom()
    {
        _eventAggregator.GetEvent<MaskCleared>().Unsubscribe(_maskClearedSubscription);
        _maskClearedSubscription = null;
        // The panel is switched back only while the AI center panel is still current. If another
        // module has already replaced it, it is left alone.
        if (_navigationManager.IsCurrentModule(NavigationToViewEnum.AiMaskingCenterPanel))
        {
            _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.MaskingCenterPanel);
            var brushSettings = _instrumentStorage.CurrentMaskingInstrument?.BrushSettings;
            // A missing instrument or missing brush settings counts as not visible, so the mask is
            // hidden.
            if (brushSettings?.IsMaskVisible != true)
            {
                _composerStorage.CurrentImageComposer?.SetShowMask(false);
            }
        }
    }

    protected virtual void OnAiMaskingReceived(IReadOnlyCollection<AIMaskingObject> maskingObjects)
    {
        _aiMaskObjectsAreReady = true;
        RaisePropertyChanged(nameof(IsInProgress));
    }

    protected virtual void CleanPreviousResults()
    {
        _aiMaskObjectsAreReady = false;
    }

    protected bool CurrentEditOrLayerHasMask()
    {
        var currentEditId = _instrumentStorage.CurrentMaskingInstrument?.EditId;
        // With a non-empty edit id and a DisplayMask instrument, the layer's own mask flag is the
        // answer. Otherwise the layer is asked about the edit id, which may be null or empty. A
        // missing composer or layer gives false.
        if (!string.IsNullOrEmpty(currentEditId) && 
            _instrumentStorage.CurrentMaskingInstrument?.FilterType == FilterType.DisplayMask)
        {
            return _composerStorage.CurrentImageComposer?.CurrentLayer?.HasMask == true;
        }

        return _composerStorage.CurrentImageComposer?.CurrentLayer?.GetIsEditHasMask(currentEditId) == true;
    }

    protected virtual void UnsubscribeFromEvents()
    {
        _eventAggregator.GetEvent<MaskCleared>().Unsubscribe(_maskClearedSubscription);
    }
    
    private void OnCurrentLayerChanged(CurrentLayerChangedEventArgs obj)
    {
        CleanPreviousResults();
    }
}
