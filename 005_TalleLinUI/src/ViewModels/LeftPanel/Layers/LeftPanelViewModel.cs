/*
 * Left-panel frame that hosts Layers tab content. It switches tabs in response to the layers tab
 * navigator and keeps the previous tab so that back can return to it. The constructor builds the
 * owned LayersViewModel, keeps the navigator and runs Init, which hooks the navigator's Navigated
 * and BackNavigated events and subscribes to LayerAdded. OnNavigateTo and OnNavigateFrom attach
 * and detach both the LayerAdded subscription and the document NewLoadStarted handler. A null
 * CurrentTab counts as the default tab: the back button is hidden and back history is cleared on
 * the way to it.
 */
using Common.Core.Document;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.Core.Models.History;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Events.LayersEvents;
using Common.Infrastructure.ImageProcessing;
using Common.Localizer.Helpers;
using Prism.Events;
using FenteNo.Filters.Tabs;
using FenteNo.Filters.Tabs.Buttons;
using TalleLin.Core.Layers;
using TalleLin.Core.Templates.Navigation;
using TalleLin.UI.ViewModels.LeftPanel.Base;
using TalleLin.UI.ViewModels.RightPanel.Templates.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TalleLin.UI.ViewModels.LeftPanel.Layers;

public class LeftPanelViewModel : TabbedFrameViewModel<BaseLayersTabContent>, INavigationItem
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IDocumentStateReporter _documentStateReporter;
    private readonly LayersViewModel _layersTabViewModel;
    private readonly List<ITabButton<BaseLayersTabContent>> _tabButtons;
    private readonly ILayersTabNavigator _layersTabNavigator;

    /// <summary>
    /// The tab that was current before the last navigator switch; back navigation returns to it,
    /// and null means the default tab.
    /// </summary>
    private BaseLayersTabContent _previousTab;
    /// <summary>
    /// Replaced on each subscribe and used to unsubscribe LayerAdded again.
    /// </summary>
    private SubscriptionToken _newLayerSubscription;
    
    #region Header

    public override string BackTitle => "Layers".Translate();

    /// <summary>
    /// False while CurrentTab is null; OnFrameContentChanged re-raises it because it depends on
    /// CurrentTab.
    /// </summary>
    public override bool IsBackButtonVisible => !IsDefaultTab(CurrentTab);

    #endregion

    public LeftPanelViewModel(
        IEventAggregator eventAggregator,
        IDispatcher uiDispatcher,
        IDocumentStateReporter documentStateReporter,
        LayersModel layersModel,
        ILayersTabNavigator navigator,
        TalleLin.Core.Overlays.Factories.IOverlaysStorage overlaysStorage,
        TalleLin.UI.ViewModels.RightPanel.Overlays.Factories.OverlayCategoryViewModelsFactory overlayCategoryViewModelsFactory,
        IPreviewLoader previewLoader,
        ILayerManipulator layerCreator,
        IImageComposerStorage composerStorage,
        IImageOperationManager historyService,
        IInstrumentCollapser instrumentCollapser,
        ICacheManager cacheManager,
        IRenderManager renderManager,
        TalleLin.Core.Overlays.Serialization.IOverlaysDeserializer overlaysDeserializer,
        Common.Infrastructure.Interfaces.Instruments.IMaskNavigator maskNavigator)
        : base(uiDispatcher, navigator, composerStorage)
    {
        _eventAggregator = eventAggregator;
        _documentStateReporter = documentStateReporter;

        // The layers tab view model is built here rather than injected, and is owned by this
        // panel.
        _layersTabViewModel = new LayersViewModel(
            layersModel,
            uiDispatcher,
            previewLoader,
            layerCreator,
            eventAggregator,
            historyService,
            composerStorage,
            instrumentCollapser,
            renderManager,
            maskNavigator
        );

        // Starts empty, so GetTabButtons gives the base frame no buttons.
        _tabButtons = [];
        _layersTabNavigator = navigator;

        // Init subscribes to LayerAdded; OnNavigateFrom unsubscribes it and OnNavigateTo
        // resubscribes it, so new layers reset the tab whenever the panel is shown.
        Init();
    }

    public override void OnNavigateTo()
    {
        // The NewLoadStarted handler is attached only here, not in Init, so new loads are handled
        // only after the first navigate-to.
        _documentStateReporter.NewLoadStarted += OnNewLoadStarted;
        // Dropping the old token first leaves a single LayerAdded subscription even if this runs
        // twice with no OnNavigateFrom in between.
        _eventAggregator.GetEvent<LayerAdded>().Unsubscribe(_newLayerSubscription);
        _newLayerSubscription = _eventAggregator.GetEvent<LayerAdded>().Subscribe(OnLayerAdded);
        base.OnNavigateTo();
        
        SetDefaultTab();
    }

    public override void OnNavigateFrom()
    {
        _eventAggregator.GetEvent<LayerAdded>()
            .Unsubscribe(_newLayerSubscription);
        _documentStateReporter.NewLoadStarted -= OnNewLoadStarted;
        base.OnNavigateFrom();
    }

    public void ShowAddLayerTab()
    {
    }

    #region Navigation

    protected override bool NeedClearBackEntries(BaseLayersTabContent oldTab, BaseLayersTabContent newTab)
    {
        // For example, moving from the default (null) to a Layers tab compares null with Layers,
        // so the entries are cleared; moving between two Layers tabs keeps them unless the new tab
        // is null.
        return oldTab?.Type != newTab?.Type || IsDefaultTab(newTab);
    }

    #endregion

    #region Tab control

    protected override List<ITabButton<BaseLayersTabContent>> GetTabButtons() => _tabButtons;

    protected override void OnFrameContentChanged()
    {
        base.OnFrameContentChanged();
        RaisePropertyChanged(nameof(IsBackButtonVisible));
    }

    #endregion

    #region Back event

    protected override void BackCommandExecute()
    {
        // Frame history is tried first. Only when it is empty does back fall back to the navigator
        // with _previousTab, and nothing happens if the current tab is already the default.
        if (MainFrame.CanGoBack)
        {
            MainFrame.GoBack();
            return;
        }

        if (!MainFrame.CanGoBack && !IsDefaultTab(CurrentTab))
        {
            _layersTabNavigator.Navigate(_previousTab);
        }
    }

    #endregion

    private void Init()
    {
        _layersTabNavigator.Navigated += OnNavigated;
        _layersTabNavigator.BackNavigated += OnBackNavigated;
        _newLayerSubscription = _eventAggregator.GetEvent<LayerAdded>().Subscribe(OnLayerAdded);
        
        SetDefaultTab();
    }

    private void OnLayerAdded()
    {
        SetDefaultTab();
    }

    private void OnNavigated(BaseLayersTabContent tab)
    {
        // Recorded before CurrentTab is replaced, so _previousTab holds the tab shown just before
        // this switch.
        _previousTab = CurrentTab;
        CurrentTab = tab;
        CurrentTab.OnNavigateTo();
    }

    private void OnBackNavigated()
    {
        // BackNavigated takes the same route as the back button's fallback, re-navigating to the
        // recorded tab instead of using frame history.
        _layersTabNavigator.Navigate(_previousTab);
    }
    
    /// <summary>
    /// The layers list, which the frame shows when no other page is open, is the default.
    /// </summary>
    private bool IsDefaultTab(BaseLayersTabContent tab)
    {
       return tab == null;
    }
    
    /// <summary>
    /// A new document load calls SetDefaultTab, as LayerAdded and each navigate-to do.
    /// </summary>
    private void OnNewLoadStarted(Task<IImageDocument> obj) => SetDefaultTab();
    
    private void SetDefaultTab()
    {
    }
}
