/*
 * Turns module navigation events into the view the right panel shows, and passes the panel's
 * requests on as plain events. The view is switched through the dispatcher when one is given.
 * CurrentViewChanged fires only when the view reference actually changes, so visibility is simply
 * whether a view is set.
 */
using System;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Models;
using Prism.Events;

namespace FenteNo.DAM.AppBase.Models
{
    /// <summary>
    /// The right panel's navigation: it shows the view that the program's subclass gives while an
    /// image is open (the single image view and Develop), and none in the library's modules; the panels' requests (tabs, crop,
    /// refine mask, leaving the tools) go out as events to the develop panel.
    /// </summary>
    public abstract class BaseRightPanelNavigationModel : IRightPanelNavigationModel
    {
        private readonly IDispatcher _dispatcher;
        private IView _currentView;

        protected BaseRightPanelNavigationModel(IEventAggregator eventAggregator, IDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
            // Prism holds this subscription by weak reference by default and delivers on the
            // publisher's thread, which is why the handler hops to the dispatcher.
            eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule);
        }

        public event Action<IView> CurrentViewChanged;

        public event Action StartNavigateToSIV;

        public event Action<ButtonType> DevelopTabChanged;

        public event Action<ButtonType> TabNavigationRequested;

        public event Action<ButtonType> OpenTabRequested;

        public event Action RefineMaskNavigationRequested;

        public event Action ToolsTabExitRequested;

        public event Action CropNavigationRequested;

        public event Action CropTabExitRequested;

        public event Action DodgeBurnNavigationRequested;

        public event Action EraseCloneNavigationRequested;

        /// <summary>
        /// The view the panel shows for an open image.
        /// </summary>
        protected abstract IView GetView();

        public bool IsRightPanelVisible() => _currentView != null;

        public void ExitToolsTab() => ToolsTabExitRequested?.Invoke();

        public void NavigateToRefineMaskTab() => RefineMaskNavigationRequested?.Invoke();

        public void NotifyDevelopTabChanged(ButtonType tabType) => DevelopTabChanged?.Invoke(tabType);

        public void NavigateToTab(ButtonType tabType) => TabNavigationRequested?.Invoke(tabType);

        public void OpenTab(ButtonType tabType) => OpenTabRequested?.Invoke(tabType);

        private void OnNavigationToModule(NavigationToViewEnum module)
        {
            // Any other module value leaves the view unchanged and raises nothing.
            switch (module)
            {
                case NavigationToViewEnum.AdjustView:
                    // Raised on the publishing thread before the view is set, so handlers still
                    // see the previous view as current.
                    StartNavigateToSIV?.Invoke();
                    // GetView runs inside the dispatched action, so a subclass may build UI
                    // objects in it; it is called again on every such navigation.
                    InvokeOnDispatcher(() => SetCurrentView(GetView()));
                    break;
                case NavigationToViewEnum.Develop:
                    InvokeOnDispatcher(() => SetCurrentView(GetView()));
                    break;
                case NavigationToViewEnum.Gallery:
                case NavigationToViewEnum.Projects:
                case NavigationToViewEnum.ProjectsView:
                    InvokeOnDispatcher(() => SetCurrentView(null));
                    break;
            }
        }

        private void SetCurrentView(IView view)
        {
            // The comparison is by reference. If GetView returns the same instance each time,
            // going from AdjustView to Develop raises no CurrentViewChanged; a fresh instance per
            // call raises it on every navigation.
            if (!ReferenceEquals(_currentView, view))
            {
                _currentView = view;
                CurrentViewChanged?.Invoke(view);
            }
        }

        private void InvokeOnDispatcher(Action action)
        {
            // A null dispatcher runs the action inline on the caller's thread, and so does a call
            // already on the dispatcher's thread.
            if (_dispatcher == null || _dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                _dispatcher.Invoke(action);
            }
        }
    }
}
