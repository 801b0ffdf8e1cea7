/*
 * Lets the tutorial hint system drive the UI and learn what the user did. Navigation methods
 * forward to the navigation manager singleton, the panels visibility commands or the tools locker.
 * Report methods such as InstrumentChanged or ExportFinished just raise the matching event for
 * hint listeners. Filter-related calls go to the develop view model, which is known only after the
 * view models locator raises DevelopCreated; before that they do nothing.
 */
using System;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using Prism.Events;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Infrastructure.ViewModels.Locators;
using Unity;

namespace TalleLin.UI.Models.Tutorial
{
    public class HintExecutor : IHintExecutor
    {
        private readonly IViewModelsLocator _viewModelsLocator;
        private readonly IRightPanelNavigationModel _rightPanelNavigationModel;
        private readonly IEventAggregator _eventAggregator;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IToolsLocker _toolsLocker;
        private readonly IExtensionsManager _extensionsManager;
        private IDevelopViewModel _developViewModel;
        private Common.Infrastructure.Mediators.CommandManagers.PanelsVisibilityCommandManager _panelsVisibilityCommands;
        private readonly IDAMCommandMediatorContainer _mediatorContainer;

        public event Action DevelopCreated;
        public event Action HookExport;
        public event Action HookBrush;
        public event Action<FilterType> HookMode;
        public event Action<string> SuggestedTemplateSelected;
        public event Action LayerSelected;
        public event Action GenEraseApplied;

        /// <summary>
        /// Unity builds the executor with this constructor. The develop view model hookup and both
        /// mediator lookups happen here, read once from the command mediator container singleton
        /// rather than on each call.
        /// </summary>
        [InjectionConstructor]
        public HintExecutor(IViewModelsLocator viewModelsLocator, IRightPanelNavigationModel rightPanelNavigationModel, IEventAggregator eventAggregator,
            ILicenseChecker licenseChecker, IToolsLocker toolsLocker, IExtensionsManager extensionsManager)
        {
            _viewModelsLocator = viewModelsLocator;
            _rightPanelNavigationModel = rightPanelNavigationModel;
            _eventAggregator = eventAggregator;
            _licenseChecker = licenseChecker;
            _toolsLocker = toolsLocker;
            _extensionsManager = extensionsManager;
            _viewModelsLocator.DevelopCreated += OnDevelopCreated;
            _panelsVisibilityCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().PanelsVisibilityCommands;
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
        }

        /// <summary>
        /// The task is passed to DontAwait rather than awaited, so this method does not wait for
        /// the navigation to complete.
        /// </summary>
        public void NavigateToInstrument(NavigationToViewEnum viewMode) => NavigationManager.Instance.NavigateToModuleAsync(viewMode).DontAwait();

        /// <summary>
        /// Until DevelopCreated has supplied the view model, expanding a filter does nothing;
        /// HookUserChange and UnHookUserChange behave the same way.
        /// </summary>
        public void NavigateToFilter(FilterType filterType) => _developViewModel?.ExpandFilter(filterType);

        /// <summary>
        /// Executes the ShowExport command only when the panels visibility commands provide one.
        /// </summary>
        public void NavigateToExport() => _panelsVisibilityCommands.ShowExport?.Execute();

        public void NavigateToTemplate() { }

        /// <summary>
        /// Edits are reached by locking the tools of the current composer rather than by
        /// navigation.
        /// </summary>
        public void NavigateToEdits() => _toolsLocker.LockToolsForCurrentComposer(true);

        public void NavigateToAddLayer() { }

        public void HookUserChange(FilterType filterType, IUserAction userAction) => _developViewModel?.HookUserChange(filterType, userAction);

        public void UnHookUserChange(FilterType filterType, IUserAction userAction) => _developViewModel?.UnHookUserChange(filterType, userAction);

        public void InstrumentChanged(FilterType filterType) => HookMode?.Invoke(filterType);

        public void BrushChanged() => HookBrush?.Invoke();

        public void ExportFinished() => HookExport?.Invoke();

        public void UserSelectSuggestedTemplate(string templateName) => SuggestedTemplateSelected?.Invoke(templateName);

        public void UserSelectLayer() => LayerSelected?.Invoke();

        public void UserApplyGenErase() => GenEraseApplied?.Invoke();

        /// <summary>
        /// Stores the view model before raising DevelopCreated, so handlers of that event can
        /// already use the filter methods.
        /// </summary>
        private void OnDevelopCreated(IDevelopViewModel developViewModel)
        {
            _developViewModel = developViewModel;
            DevelopCreated?.Invoke();
        }
    }
}
