/*
 * Shows the filter for one overlay while the tab is active. On navigation it subscribes to the
 * Escape key event on the UI thread, then builds the filter view model in the background and
 * publishes it only after it has been expanded. On leaving it unsubscribes, unselects the filter
 * model and disposes the filter. Escape alone unselects without leaving.
 */
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Common.Extensions;
using Common.UI.Events.KeyDownEvents;
using Prism.Events;
using BravoRix.Filters.Models.Filters;
using TalleLin.Core.Filters.Factories;
using TalleLin.UI.ViewModels.LeftPanel.Base;
using FenteNo.Filters.ViewModels;
using System;
using System.Windows.Input;
using System.Threading.Tasks;
namespace TalleLin.UI.ViewModels.RightPanel.Overlays.Tabs
{
    public class OverlayDetailsTabViewModel : BaseLayersTabContent
    {
        private readonly OverlayFilterModel _filterModel;
        private readonly IOverlayFilterFactory _overlayFilterFactory;
        private readonly IEventAggregator _eventAggregator;
        private FilterViewModel _filter;
        private SubscriptionToken _escapeKeyEventSubscription;

        public FilterViewModel Filter
        {
            get => _filter;
            private set => SetProperty(ref _filter, value);
        }
        /// <summary>
        /// While Filter is null, the concatenation yields only the prefix.
        /// </summary>
        public string Caption => "Details for " + Filter?.Name;

        public OverlayDetailsTabViewModel(OverlayFilterModel filterModel,
                                      IOverlayFilterFactory overlayFilterFactory,
                                      IEventAggregator eventAggregator)
        {
            _filterModel = filterModel;
            _overlayFilterFactory = overlayFilterFactory;
            _eventAggregator = eventAggregator;
        }
        public override void OnNavigateTo()
        {
            _escapeKeyEventSubscription =
                _eventAggregator
                .GetEvent<EscapeKeyDownEvent>()
                .Subscribe(OnEscapeKeyDownEvent, ThreadOption.UIThread);
            base.OnNavigateTo();

            // Started without awaiting, so navigation returns at once; Filter stays null until the
            // expansion completes.
            StartMoveTextureAsync().DontAwaitLogError();
        }

        public override void OnNavigateFrom()
        {
            // The token stays null until the first OnNavigateTo has run.
            _escapeKeyEventSubscription?.Dispose();
            _filterModel.UnSelect();
            base.OnNavigateFrom();
            Filter?.Dispose();
            _filter = null;
        }

        private async Task StartMoveTextureAsync()
        {
            var filter = _overlayFilterFactory.CreateViewModel(_filterModel, null);
            await filter.ExpandAsync(false).KeepContext();
            // Assigned only after ExpandAsync finishes, so the view never binds to a filter that
            // has not been expanded.
            Filter = filter;
        }

        private void OnEscapeKeyDownEvent(KeyEventArgs args)
        {
            _filterModel.UnSelect();
        }
    }
}
