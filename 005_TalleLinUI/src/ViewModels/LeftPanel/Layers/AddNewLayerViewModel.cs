/*
 * Keeps the add-layer page's list of overlay categories, built from the overlay storage, and keeps
 * that list in step with overlay changes reported by the deserializer. On entering the page, every
 * category model from storage is wrapped in a view model by the factory and sorted with the
 * category comparer. On leaving, each view model is disposed and the list is set to null. The
 * OverlaysChanged handler, subscribed once in the constructor, replaces the category with the same
 * overlay type or appends a new one, posting the collection change through the dispatcher. A
 * command publishes a marketplace-shop event.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common.Infrastructure;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Events.WebEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using TalleLin.Core.Overlays.Factories;
using TalleLin.Core.Overlays.Models;
using TalleLin.Core.Overlays.Serialization;
using TalleLin.UI.ViewModels.LeftPanel.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Comparators;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Factories;
using Prism.Commands;
using Prism.Events;

namespace TalleLin.UI.ViewModels.LeftPanel.Layers;

public class AddNewLayerViewModel : BaseLayersTabContent
{
    /// <summary>
    /// Category argument sent with the ShowMarketplaceShop event by OnGetMoreObjectsCommand.
    /// </summary>
    private const string _marketplaceCategory = "overlays";

    /// <summary>
    /// Null while the page is not shown; OnOverlaysChanged and the callbacks it posts test for null
    /// so they can skip work.
    /// </summary>
    private ObservableCollection<BaseOverlayCategoryViewModel> _categories;
    private readonly IOverlaysStorage _overlaysStorage;
    private readonly IEventAggregator _eventAggregator;
    private readonly OverlayCategoryViewModelsFactory _overlayCategoryViewModelsFactory;
    private readonly OverlayCategoryComparer _overlayCategoryComparer = new();
    private readonly IDispatcher _dispatcher;
    private DelegateCommand _getMoreObjectsCommand;
    private bool _isChineseVersion;

    public ObservableCollection<BaseOverlayCategoryViewModel> Categories
    {
        get => _categories;
        private set => SetProperty(ref _categories, value);
    }

    public bool IsChineseVersion
    {
        get => _isChineseVersion;
        set => SetProperty(ref _isChineseVersion, value);
    }

    /// <summary>
    /// The command is created on first read and the same instance is returned afterward.
    /// </summary>
    public ICommand GetMoreObjectsCommand => _getMoreObjectsCommand ??= new DelegateCommand(OnGetMoreObjectsCommand);

    public AddNewLayerViewModel(IOverlaysStorage overlaysStorage, IEventAggregator eventAggregator, 
        OverlayCategoryViewModelsFactory overlayCategoryViewModelsFactory, IOverlaysDeserializer overlaysDeserializer, IDispatcher dispatcher, IApplicationInfo applicationInfo)
    {
        _overlaysStorage = overlaysStorage;
        _eventAggregator = eventAggregator;
        _overlayCategoryViewModelsFactory = overlayCategoryViewModelsFactory;
        _dispatcher = dispatcher;

        IsChineseVersion = applicationInfo.IsChineseVersion;

        // Subscribed at construction, so change events also arrive while the page is not shown;
        // OnOverlaysChanged ignores them while Categories is null.
        overlaysDeserializer.OverlaysChanged += OnOverlaysChanged;
    }

    public override void OnNavigateTo()
    {
        // Each visit builds a new collection and view models from the current storage contents
        // rather than reusing the previous ones.
        Categories = _overlaysStorage.GetAllOverlayCategories()
            .Select(CreateOverlayCategory)
            .ToSortedObservableCollection(_overlayCategoryComparer);
    }

    public override void OnNavigateFrom()
    {
        // Every category view model is disposed before the list is released, and the base
        // navigation step runs last.
        Categories.ForEachNullSafe(x => x.Dispose());
        Categories = null;
        base.OnNavigateFrom();
    }

    private BaseOverlayCategoryViewModel CreateOverlayCategory(IOverlayCategoryModel model)
    {
        return _overlayCategoryViewModelsFactory.CreateOverlayCategoryViewModel(model);
    }

    private void OnOverlaysChanged(IOverlayCategoryModel categoryModel, OverlayType type)
    {
        if (Categories == null)
        {
            return;
        }

        // Categories are matched only by OverlayType, so only the first category with that type is
        // replaced.
        var oldCategory = Categories.FirstOrDefault(x => x.CategoryModel.OverlayType == type);

        if (oldCategory != null)
        {
            // The index and the new view model are computed on the calling thread; only the
            // collection write is posted to the dispatcher.
            var index = Categories.IndexOf(oldCategory);
            var category = CreateOverlayCategory(categoryModel);
            
            _dispatcher.BeginInvoke(() =>
            {
                // The page may have been left between posting and running, so Categories is tested
                // again and an unused view model is disposed.
                if (Categories != null)
                {
                    // Assigning through the indexer replaces the item in place, so the category
                    // keeps its position in the list.
                    Categories[index] = category;
                }
                else
                {
                    category.Dispose();
                }
            });
        }
        else
        {
            var category = CreateOverlayCategory(categoryModel);

            // Unmatched overlay types are appended at the end of the collection.
            _dispatcher.BeginInvoke(() => 
            {
                if (Categories != null)
                {
                    Categories.Add(category);
                }
                else
                {
                    category.Dispose();
                }
            });
        }
    }

    private void OnGetMoreObjectsCommand()
    {
        // The first event argument is null; only the category string is supplied.
        _eventAggregator.GetEvent<ShowMarketplaceShop>().Publish(new MarketplaceShopEventArgs(null, _marketplaceCategory));
    }
}
