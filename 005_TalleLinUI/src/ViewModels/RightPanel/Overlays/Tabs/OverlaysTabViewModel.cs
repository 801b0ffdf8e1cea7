/*
 * Tab content that lists the overlay categories. On navigating to the tab it subscribes to
 * purchased-overlay loads and builds the category view models, sorted with
 * OverlayCategoryComparer. On navigating away it unsubscribes, disposes every category and sets
 * Categories to null. Categories from later purchased loads are created on the dispatcher and
 * appended to the live collection.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using TalleLin.Core.Overlays.Factories;
using TalleLin.Core.Overlays.Notifiers;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Comparators;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Factories;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.Tabs
{
    internal class OverlaysTabViewModel : BaseOverlaysTabContent
    {
        private readonly IOverlaysStorage _overlaysStorage;
        private readonly OverlayCategoryViewModelsFactory _overlayCategoryViewModelsFactory;
        private readonly OverlayCategoryComparer _overlayCategoryComparer = new OverlayCategoryComparer();
        private readonly IOverlaysNotifier _overlaysNotifier;
        private readonly IDispatcher _dispatcher;
        private ObservableCollection<BaseOverlayCategoryViewModel> _categories;

        public ObservableCollection<BaseOverlayCategoryViewModel> Categories
        {
            get => _categories;
            private set => SetProperty(ref _categories, value);
        }

        public OverlaysTabViewModel(IOverlaysStorage overlaysStorage, OverlayCategoryViewModelsFactory overlayCategoryViewModelsFactory, IOverlaysNotifier overlaysNotifier, IDispatcher dispatcher)
        {
            _overlaysStorage = overlaysStorage;
            _overlayCategoryViewModelsFactory = overlayCategoryViewModelsFactory;
            _overlaysNotifier = overlaysNotifier;
            _dispatcher = dispatcher;
        }

        public override void OnNavigateTo()
        {
            // The handler is attached before the categories are built. It only queues work on the
            // dispatcher, so any appending happens after Categories has been assigned.
            _overlaysNotifier.PurchasedOverlaysLoaded += OnPurchasedOverlaysLoaded;
            // The comparer sets the order only while this collection is being built.
            Categories = _overlaysStorage
                .GetAllOverlayCategories()
                .Select(CreateOverlayCategory)
                .ToSortedObservableCollection(_overlayCategoryComparer);
        }

        public override void OnNavigateFrom()
        {
            _overlaysNotifier.PurchasedOverlaysLoaded -= OnPurchasedOverlaysLoaded;
            // Each category is disposed before the collection is dropped. ForEachNullSafe is used
            // in case Categories is still null.
            Categories.ForEachNullSafe(x => x.Dispose());
            Categories = null;
            base.OnNavigateFrom();
        }

        private BaseOverlayCategoryViewModel CreateOverlayCategory(Core.Overlays.Models.IOverlayCategoryModel model)
        {
            return _overlayCategoryViewModelsFactory.CreateOverlayCategoryViewModel(model);
        }

        private void OnPurchasedOverlaysLoaded(IReadOnlyCollection<Core.Overlays.Models.IOverlayCategoryModel> overlays)
        {
            // Appending is queued on the dispatcher instead of running inside the notifier's
            // handler.
            _dispatcher.BeginInvoke(() => AddOverlays(overlays));
        }

        private void AddOverlays(IReadOnlyCollection<Core.Overlays.Models.IOverlayCategoryModel> overlays)
        {
            // If the tab was left before the queued call runs, Categories is null and the loaded
            // categories are ignored.
            Categories?.AddRange(overlays.Select(CreateOverlayCategory));
        }
    }
}
