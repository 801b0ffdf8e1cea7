/*
 * Runs the dodge-and-burn filter as a tool that is entered and left explicitly, rather than only
 * expanded and collapsed by the user. `EnterToolMode` registers the view model as the current
 * masking instrument and drives the expand sequence. It then starts listening to the Amount
 * effect. `ExitToolMode` undoes these steps and passes the discard choice to the brush history
 * before the collapse finishes. While expanded, a `MaskChanged` subscription refreshes the filter.
 * A non-zero Amount moves navigation out of the masking-mode screen into the filter's mask mode.
 */
using System.Threading.Tasks;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;
using FenteNo.Filters.Models;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics.Special;
using Common.Settings;
using Common.UI.ViewModels.BrushSettings;
using Common.Web.Helpers;
using Prism.Events;
using Common.Settings.FeaturesDiscoverability;
using Common.Brush.ViewModels;
using Common.RadialGradient.ViewModels;
using Common.Core.Events.DocumentEvents;

namespace FenteNo.Filters.ViewModels.Filters;

public class DodgeAndBurnFilterViewModel : FilterViewModel, ITool, ICollapsible
{
    /// <summary>
    /// Looked up by the name "Amount". Its value gates `EnableMasking`, and its changes re-run that
    /// check while the tool mode is active.
    /// </summary>
    private readonly EffectModel _amountEffect;
    private readonly IInstrumentCollapser _collapser;
    private readonly INavigationManager _navigationManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly IBrushHistoryManager _brushHistoryManager;

    /// <summary>
    /// Set in `StartExpand` and used in `FinishCollapseAsync` to remove the same subscription.
    /// </summary>
    private SubscriptionToken _maskChangedToken;

    public string Icon => null;

    public string Hint => null;

    public DodgeAndBurnFilterViewModel(
        FilterModel filterModel, 
        string parentPanelName,
        PaintBrushSettingsViewModel settingsViewModel, 
        RadialSettingsViewModel radialSettingsViewModel,
        INavigationManager navigationManager, 
        IInstrumentCollapser collapser,
        BaseBrushSettingsViewModel linearSettingsViewModel, 
        BaseBrushSettingsViewModel horizonSettingsViewModel,
        IBrushHistoryManager brushHistoryManager,
        IMaskNavigator maskNavigator,
        ICommonSettings commonSettings,
        IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper,
        IEventAggregator eventAggregator) : base(
        filterModel,
        parentPanelName,
        settingsViewModel,
        radialSettingsViewModel,
        navigationManager, 
        collapser,
        linearSettingsViewModel,
        horizonSettingsViewModel,
        maskNavigator,
        commonSettings,
        featuresDiscoverabilityHelper)
    {
        _collapser = collapser;
        _navigationManager = navigationManager;
        _eventAggregator = eventAggregator;
        _brushHistoryManager = brushHistoryManager;

        _amountEffect = filterModel.GetEffect("Amount");
    }

    protected override void StartExpand(bool isUserExpandFilter)
    {
        // While expanded, every `MaskChanged` event calls `UpdateFilter`, so edits to the mask
        // show up in the filter.
        _maskChangedToken = _eventAggregator.GetEvent<MaskChanged>().Subscribe(UpdateFilter);
        base.StartExpand(isUserExpandFilter);
    }

    protected override Task FinishCollapseAsync()
    {
        _eventAggregator.GetEvent<MaskChanged>().Unsubscribe(_maskChangedToken);
        // After collapsing, navigation returns to the masking-mode screen. This is the same module
        // `EnableMasking` checks for.
        _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.MaskingMode);
        return base.FinishCollapseAsync();
    }

    protected override void EnableMasking()
    {
        // Navigates to `MaskMode` only when three things hold: no reset is running, Amount is
        // non-zero and the masking-mode screen is current. For example, raising Amount from 0 to
        // 20 on that screen switches to `MaskMode`. Going back to 0 does nothing here.
        if (!IsResetInProgress && _amountEffect.Value != 0 && _navigationManager.IsCurrentModule(NavigationToViewEnum.MaskingMode))
        {
            _navigationManager.NavigateToModuleAsync(MaskMode);
        }
    }

    private void OnEffectValueChanged()
    {
        EnableMasking();
    }

    public override void NavigateFromFilterPanel()
    {
        base.NavigateFromFilterPanel();
        // Leaving the panel exits the tool while keeping changes, since `discardChanges` is false.
        ExitToolMode(false);
    }

    /// <summary>
    /// Steps the expand sequence by hand: register as the masking instrument, start expanding
    /// (which subscribes to `MaskChanged`), finish expanding, then check masking. The Amount
    /// listener is attached last, so the initial check runs once without it.
    /// </summary>
    public void EnterToolMode()
    {
        _collapser.SetCurrentMaskingInstrument(this);
        StartExpand(false);
        ExpandFinished();
        EnableMasking();
        _amountEffect.ValueChanged += OnEffectValueChanged;
    }

    public void ExitToolMode(bool discardChanges)
    {
        StartCollapse();
        _collapser.SetCurrentMaskingInstrument(null);
        _amountEffect.ValueChanged -= OnEffectValueChanged;

        // The discard flag goes to the brush history before `FinishCollapseAsync`, which performs
        // the unsubscribe and the navigation.
        _brushHistoryManager.SetDiscardChanges(discardChanges);
        FinishCollapseAsync();
    }

    public void SendSaveAnalyticEvent()
    {
        Analytics.Send(AnalyticsEventsEnum.EndUsingTool, null);
    }
}
