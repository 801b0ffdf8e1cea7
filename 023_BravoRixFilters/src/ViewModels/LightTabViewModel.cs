/*
 * Keeps a panel's list of light tabs in step with a face-depth filter model, the app's navigation
 * module and a canvas. Heavy subscriptions exist only while the panel is expanded or its parent
 * panel is shown. Subscribe hooks the filter model, module navigation and every light, then
 * rebuilds Tabs from the model's Order and applies the current module. Entering the studio light
 * module subscribes to canvas requests, and leaving it unsubscribes them. Tab changes go out
 * through LightChanged tagged as Panel, while Canvas-tagged events are applied to the filter model
 * by slot index, which also indexes _allLights.
 */
using Common.Core.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.StudioLightEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Managers;
using Prism.Commands;
using Prism.Events;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels.Buttons;
using BravoRix.Filters.Models.Filters;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace BravoRix.Filters.ViewModels
{
    public class LightTabViewModel : CheckButtonViewModel
    {
        private const NavigationToViewEnum StudioLightMode = NavigationToViewEnum.StudioLight;
        /// <summary>
        /// Kept so Unsubscribe can detach the module navigation handler; it stays null until the
        /// first Subscribe.
        /// </summary>
        private SubscriptionToken? _navigationSubscribeToken;
        /// <summary>
        /// Set by casting the constructor's FilterModel, so any other model type throws
        /// InvalidCastException there.
        /// </summary>
        private readonly AIFaceDepthFilterModel _filterModel;
        private readonly IEventAggregator _eventAggregator;
        private readonly INavigationManager _navigationManager;
        private DelegateCommand? _addLightCommand;
        private LightViewModel? _selectedTab;
        /// <summary>
        /// The full pool of lights, copied from the constructor list; Tabs holds only the ones
        /// listed in the model's Order.
        /// </summary>
        private List<LightViewModel> _allLights;
        /// <summary>
        /// Guards the three canvas event subscriptions so each is added once on entering the studio
        /// light module and removed once on leaving.
        /// </summary>
        private bool _isModeStudioLight;
        private bool _isExpanded;
        /// <summary>
        /// Makes Subscribe and Unsubscribe idempotent, since expand, collapse and parent-panel
        /// navigation can each call them.
        /// </summary>
        private bool _isSubscribe;

        public event EventHandler<StudioLightSpotChangedEventArgs>? LightChanged;

        /// <summary>
        /// Created lazily; it can execute only while the filter model reports a free light slot.
        /// </summary>
        public DelegateCommand AddLightCommand =>
            _addLightCommand ?? (_addLightCommand = new DelegateCommand(AddLightCommandExecute, AddLightCommandCanExecute));

        public LightViewModel? SelectedTab
        {
            get => _selectedTab;
            set
            {
                // Captured before SetProperty overwrites the field, so OnSelectedTabChanged can
                // clear the old tab's selection flag.
                var previousTab = _selectedTab;
                SetProperty(ref _selectedTab, value);
                OnSelectedTabChanged(previousTab, value);
            }
        }

        public ObservableCollection<LightViewModel> Tabs { get; }

        public List<LightViewModel> AllLights => _allLights;

        /// <summary>
        /// Only expand, collapse and parent-panel events are wired here; everything else waits
        /// until Subscribe runs while expanded.
        /// </summary>
        public LightTabViewModel(FilterModel filterModel, List<LightViewModel> lights, INavigationManager navigationManager, IEventAggregator eventAggregator) : base("Show on Canvas")
        {
            _eventAggregator = eventAggregator;
            _navigationManager = navigationManager;
            _allLights = new List<LightViewModel>(lights);
            Tabs = [];
            // Attached before any tab is added, so every tab that ever enters Tabs gets a property
            // handler and an Added notification.
            Tabs.CollectionChanged += OnTabsCollectionChanged;
            _filterModel = (AIFaceDepthFilterModel)filterModel;
            _filterModel.ExpandStarted += OnExpandStarted;
            _filterModel.CollapseStarted += OnCollapseStarted;
            _filterModel.NavigateToParentPanel += OnNavigateToParentPanel;
            _filterModel.NavigateFromParentPanel += OnNavigateFromParentPanel;
            IsCanChangeMode = true;
            IsChecked = false;
        }

        /// <summary>
        /// The check state decides the direction; each navigate helper first tests the current
        /// module, so a repeated click does not navigate twice.
        /// </summary>
        protected override void CheckCommandExecute()
        {
            if (IsChecked == true)
            {
                NavigateToStudioLight();
            }
            else
            {
                NavigateFromStudioLight();
            }
        }

        private void OnExpandStarted()
        {
            // Set before Subscribe because Subscribe does nothing unless _isExpanded is true.
            _isExpanded = true;
            Subscribe();
        }

        private void OnCollapseStarted()
        {
            // Runs before the flag is cleared because UnsubscribeLights only detaches the lights
            // while _isExpanded is still true.
            Unsubscribe();
            _isExpanded = false;
        }

        private void Subscribe()
        {
            // Requires both an expanded panel and no active subscription, so parent-panel
            // navigation while collapsed adds nothing.
            if (_isExpanded && !_isSubscribe)
            {
                _filterModel.FilterModelChanged += OnFilterModelChanged;
                _filterModel.FilterUpdated += OnFilterUpdated;
                _filterModel.Subscribe();
                _navigationSubscribeToken = _eventAggregator.GetEvent<NavigationToModuleEvent>()
                    .Subscribe(OnNavigationModuleChanged, ThreadOption.UIThread, false);
                SubscribeLights();
                // The event subscription sees only later module changes, so the current module is
                // applied once by hand.
                OnNavigationModuleChanged(_navigationManager.GetCurrentModule());
                _isSubscribe = true;
            }
        }

        private void Unsubscribe()
        {
            if (_isSubscribe)
            {
                // Leaves the studio light module first if it is active, so it is not left open
                // after this panel detaches.
                NavigateFromStudioLight();
                _filterModel.FilterModelChanged -= OnFilterModelChanged;
                _filterModel.FilterUpdated -= OnFilterUpdated;
                _filterModel.Unsubscribe();
                if (_navigationSubscribeToken is not null)
                {
                    _eventAggregator.GetEvent<NavigationToModuleEvent>().Unsubscribe(_navigationSubscribeToken);
                }
                UnsubscribeLights();
                _isSubscribe = false;
            }
        }

        /// <summary>
        /// Rebuilds the light subscriptions and tabs from the model's new Order, then pushes the
        /// selected tab's index, or 0 when nothing is selected.
        /// </summary>
        private void OnFilterModelChanged()
        {
            UnsubscribeLights();
            SubscribeLights();
            _filterModel.SetCurrentTab(SelectedTab?.Index ?? 0);
            if (_isModeStudioLight)
            {
                _filterModel.RefreshLightSpots();
            }
        }

        private void OnNavigationModuleChanged(NavigationToViewEnum mode)
        {
            // A constant pattern: only the StudioLight module turns on canvas handling; any other
            // module turns it off.
            if (mode is StudioLightMode)
            {
                NavigateToModeStudioLight();
            }
            else
            {
                NavigateFromModeStudioLight();
            }
            SetIsCanChangeMode(_navigationManager);
        }

        private void NavigateFromStudioLight()
        {
            if (_navigationManager.IsCurrentModule(StudioLightMode))
            {
                // Returns to the Edit module; the task is not awaited, so the switch may finish
                // after this method returns.
                _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.Edit);
            }
        }

        private void NavigateToStudioLight()
        {
            if (!_navigationManager.IsCurrentModule(StudioLightMode))
            {
                _navigationManager.NavigateToModuleAsync(StudioLightMode);
            }
        }

        private void OnTabsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // NewItems and OldItems are null for some actions, such as Reset, and the null check
            // turns that into an empty loop.
            foreach (LightViewModel lightSpot in e.NewItems?.Cast<LightViewModel>() ?? Enumerable.Empty<LightViewModel>())
            {
                // A weak-event subscription; string.Empty listens to every property of the tab.
                PropertyChangedEventManager.AddHandler(lightSpot, OnTabPropertyChanged, string.Empty);
                LightChanged?.Invoke(this, new StudioLightSpotChangedEventArgs { LightSpot = lightSpot, Action = StudioLightSpotActions.Added, Sender = StudioLightEventSenderTypes.Panel });
            }
            foreach (LightViewModel lightSpot in e.OldItems?.Cast<LightViewModel>() ?? Enumerable.Empty<LightViewModel>())
            {
                PropertyChangedEventManager.RemoveHandler(lightSpot, OnTabPropertyChanged, string.Empty);
                LightChanged?.Invoke(this, new StudioLightSpotChangedEventArgs { LightSpot = lightSpot, Action = StudioLightSpotActions.Removed, Sender = StudioLightEventSenderTypes.Panel });
            }
        }

        /// <summary>
        /// Only IsHidden and Color are forwarded; other property changes raise nothing.
        /// </summary>
        private void OnTabPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            var action = StudioLightSpotActions.None;
            var tab = (LightViewModel)sender!;
            switch (e.PropertyName)
            {
                case nameof(tab.IsHidden): action = tab.IsHidden ? StudioLightSpotActions.Hided : StudioLightSpotActions.Showed; break;
                case nameof(tab.Color): action = StudioLightSpotActions.Changed; break;
            }
            if (action is not StudioLightSpotActions.None)
            {
                LightChanged?.Invoke(this, new StudioLightSpotChangedEventArgs { Action = action, LightSpot = tab, Sender = StudioLightEventSenderTypes.Panel });
            }
        }

        private void OnSelectedTabChanged(LightViewModel? previousTab, LightViewModel? selectedTab)
        {
            // Assigning the same tab again does nothing, so no repeated Selected event is raised.
            if (!ReferenceEquals(previousTab, selectedTab))
            {
                if (previousTab is not null)
                {
                    previousTab.IsSelected = false;
                }
                if (selectedTab is not null && selectedTab.IsSelected is false)
                {
                    selectedTab.IsSelected = true;
                }
                // Raised even when the new selection is null, with a null LightSpot.
                LightChanged?.Invoke(this, new StudioLightSpotChangedEventArgs { LightSpot = selectedTab, Action = StudioLightSpotActions.Selected, Sender = StudioLightEventSenderTypes.Panel });
            }
        }

        private void UnsubscribeLights()
        {
            // Skipped once collapsed, so this must run before _isExpanded is cleared.
            if (_isExpanded)
            {
                _allLights.ForEach(x =>
                {
                    x.Unsubscribe();
                    x.RemoveItem -= RemoveItem;
                });
            }
        }

        private void SubscribeLights()
        {
            // Subscribes every light in the pool, including ones not shown, then rebuilds Tabs
            // from the model's Order.
            _allLights.ForEach(x =>
            {
                x.Subscribe();
                x.RemoveItem += RemoveItem;
            });
            InitializeTabs();
        }

        private void OnNavigateFromParentPanel()
        {
            Unsubscribe();
        }

        private void OnNavigateToParentPanel()
        {
            Subscribe();
        }

        private void NavigateToModeStudioLight()
        {
            if (!_isModeStudioLight)
            {
                // Syncs the check button when the module was entered some other way than through
                // this panel's button.
                IsChecked = true;
                _isModeStudioLight = true;
                _filterModel.RefreshLightSpots(); //Keep this so as not to add dots after switching photo.
                _eventAggregator.GetEvent<LightSpotChanged>().Subscribe(OnStudioLightSpotChanged);
                _eventAggregator.GetEvent<RemoveSelectedRequested>().Subscribe(OnRemoveSelected);
                _eventAggregator.GetEvent<AddLightRequested>().Subscribe(OnAddLightRequested);
            }
        }

        private void NavigateFromModeStudioLight()
        {
            if (_isModeStudioLight)
            {
                IsChecked = false;
                _isModeStudioLight = false;
                _eventAggregator.GetEvent<LightSpotChanged>().Unsubscribe(OnStudioLightSpotChanged);
                _eventAggregator.GetEvent<RemoveSelectedRequested>().Unsubscribe(OnRemoveSelected);
                _eventAggregator.GetEvent<AddLightRequested>().Unsubscribe(OnAddLightRequested);
            }
        }

        private void OnStudioLightSpotChanged(StudioLightSpotChangedEventArgs e)
        {
            // Only events tagged as coming from the canvas are applied; events from other senders
            // are ignored.
            if (e.Sender is StudioLightEventSenderTypes.Canvas)
            {
                switch (e.Action)
                {
                    case StudioLightSpotActions.Removed: RemoveItem(e.LightSpot.Index); break;
                    // Hides the first visible tab with the matching slot index; an already hidden
                    // tab is left alone.
                    case StudioLightSpotActions.Hided: Tabs.FirstOrDefault(t => t.Index == e.LightSpot.Index && t.IsHidden is false)?.Hide(); break;
                    case StudioLightSpotActions.MoveStarted:
                    case StudioLightSpotActions.MoveFinished:
                    case StudioLightSpotActions.Moved:
                        // Only intermediate Moved updates pass true; MoveStarted and MoveFinished
                        // pass false.
                        var isWithOpacity = e.Action is StudioLightSpotActions.Moved;
                        var coordinate = GetNewPosition(e.LightSpot.RelativePosition);
                        _filterModel.SetLightPosition(e.LightSpot.Index, coordinate, isWithOpacity);
                        break;
                    case StudioLightSpotActions.Selected:
                        if (e.LightSpot is not null)
                        {
                            _filterModel.SetCurrentTab(e.LightSpot.Index);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Maps a relative 0 to 1 position to a centered range from -180 to 180, so (0.75, 0.25)
        /// becomes (90, -90) and (0.5, 0.5) becomes (0, 0).
        /// </summary>
        private Point GetNewPosition(Point relativePosition)
        {
            return new Point(360d * (relativePosition.X - 0.5), 360d * (relativePosition.Y - 0.5));
        }

        private void OnRemoveSelected()
        {
            // Removal is skipped while only one tab remains, and it runs through the light's own
            // RemoveCommand.
            if (SelectedTab is not null && Tabs.Count > 1)
            {
                _allLights.FirstOrDefault(x => x.Index == SelectedTab.Index)?.RemoveCommand?.Execute();
            }
        }

        private void AddLightCommandExecute()
        {
            AddLight();
        }

        private void OnAddLightRequested(Point relativePosition)
        {
            AddLight(relativePosition);
        }

        private void AddLight(Point? relativePosition = null)
        {
            // NextLight returns -1 when no slot is free, and then nothing is added.
            var index = _filterModel.NextLight();
            if (index is not -1)
            {
                // StartAddLight and FinishAddLight bracket the whole add, including positioning
                // and selection.
                _filterModel.StartAddLight();
                _allLights[index].InitBeforeAdd();
                _filterModel.AddLight(index);
                var tab = _allLights[index];
                // New tabs go to the front of the list.
                Tabs.Insert(0, tab);
                if (relativePosition is not null)
                {
                    tab.RelativePosition = relativePosition.Value;
                    var point = GetNewPosition(relativePosition.Value);
                    // A canvas-placed light gets its position stored with saveToHistory set to
                    // true.
                    _filterModel.SetLightPosition(index, point, saveToHistory: true);
                }
                SelectedTab = tab;
                _filterModel.FinishAddLight();
                ValuesUpdated();
            }
        }

        private void RemoveItem(int index)
        {
            // The index is a slot index into _allLights, not a position in Tabs.
            var item = _allLights[index];
            // Taken before removal; IndexOf returns -1 when SelectedTab is null or not in Tabs.
            var selectedTabIndex = Tabs.IndexOf(SelectedTab!);
            if (ReferenceEquals(item, SelectedTab))
            {
                // When the selected tab is removed, selection moves two positions back, clamped at
                // 0. For example, with tabs [A,B,C,D] and C at 2 removed, the result is 0, which
                // selects A. With D at 3 removed, the result is 1, which selects B.
                selectedTabIndex = selectedTabIndex - 2 >= 0 ? selectedTabIndex - 2 : 0;
            }
            _filterModel.RemoveLight(index);
            Tabs.Remove(item);
            // If Tabs becomes empty, no index is in range and SelectedTab is left unchanged.
            if (ReferenceEquals(item, SelectedTab) && selectedTabIndex >= 0 && selectedTabIndex < Tabs.Count)
            {
                SelectedTab = Tabs[selectedTabIndex];
            }
            ValuesUpdated();
        }

        private void OnFilterUpdated()
        {
            ValuesUpdated();
        }

        public void InitializeTabs()
        {
            // Tabs are removed one at a time instead of using Clear, which raises Reset with no
            // OldItems. Each removal then reports its tab, so its handler is detached and Removed
            // is raised.
            while (Tabs.Count > 0)
            {
                Tabs.RemoveAt(Tabs.Count - 1);
            }
            // Each Order entry is cast to int and used as a slot index into _allLights, so tab
            // order follows the model's Order.
            _filterModel.Order.ForEachNullSafe(x => Tabs.Add(_allLights[(int)x]));
            SelectedTab = Tabs.FirstOrDefault();
            ValuesUpdated();
        }

        private void ValuesUpdated()
        {
            AddLightCommand.RaiseCanExecuteChanged();
            // Each tab is told whether more than one tab exists.
            Tabs.ForEachNullSafe(light => light.FilterValuesUpdated(Tabs.Count > 1));
        }

        private bool AddLightCommandCanExecute()
        {
            // NextLight is queried on every can-execute check.
            return _filterModel.NextLight() is not -1;
        }
    }
}
