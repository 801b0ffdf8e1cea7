/*
 * Builds the ordered list of tab buttons for the presets panel, one TabCollectionsViewModel per
 * tab. The user and favorites tabs each hold one unnamed collection filled from the provider's
 * user or favorite templates. Every entry of the provider's CategoriesCollection becomes a tab
 * whose collections are the matching category's children. A final external tab wraps the
 * provider's external collections. Each preset item becomes a PresetViewModel, and the image
 * creator, notifier and provider are passed on to the list view models.
 */
using System.Collections.Generic;
using System.Linq;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;
using FenteNo.Filters.Tabs.Buttons;
using TalleLin.Core.Templates.Factories;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.Core.Templates.Models;
using TalleLin.UI.Interfaces;
using TalleLin.UI.ViewModels.RightPanel.Templates;
using TalleLin.UI.ViewModels.RightPanel.Templates.Interfaces;

namespace TalleLin.UI.RightPanel.Templates
{
    public class PresetsButtonsFactory : IPresetsButtonsFactory
    {
        private readonly IPresetsProvider _templatesProvider;
        private readonly ITemplateImageCreator _presetImageCreator;
        private readonly ITemplateNotifier _presetNotifier;

        public PresetsButtonsFactory(IPresetsProvider templatesProvider, ITemplateImageCreator presetImageCreator,
            ITemplateNotifier presetNotifier)
        {
            _templatesProvider = templatesProvider;
            _presetImageCreator = presetImageCreator;
            _presetNotifier = presetNotifier;
        }

        /// <summary>
        /// Materializes the tabs into a new List on each call, so every call rebuilds all tab and
        /// preset view models.
        /// </summary>
        public List<ITabButton<ICollectionsTabViewModel>> CreateTabButtons()
        {
            return new List<ITabButton<ICollectionsTabViewModel>>(CreateTabsButton());
        }

        private IEnumerable<ITabButton<ICollectionsTabViewModel>> CreateTabsButton()
        {
            var tabLists = _templatesProvider.CategoriesCollection
               .Select(CreateCollectionsViewModel)
               .ToList();

            // Categories are mapped first; User is then inserted at index 0 and Favorites at index
            // 1, shifting them right, and External is appended. With three categories the result
            // is User, Favorites, the three categories in provider order, External.
            tabLists.Insert(0, CreateUserCollectionsViewModel(PresetType.User));
            tabLists.Insert(1, CreateFavoritesCollectionsViewModel(PresetType.Favorites));
            tabLists.Add(CreateExternalPresetsCollectionViewModel());

            return tabLists;
        }

        private TabCollectionsViewModel CreateUserCollectionsViewModel(PresetType type)
        {
            var collection = CreatePresetsCollectionViewModel(type);
            var model = new UserPresetsListViewModel(type, collection, _presetImageCreator, _presetNotifier, _templatesProvider);
            return new TabCollectionsViewModel(model);
        }

        private TabCollectionsViewModel CreateFavoritesCollectionsViewModel(PresetType type)
        {
            var list = CreatePresetsCollectionViewModel(type);
            var model = new FavoritesPresetsListViewModel(type, list, _presetImageCreator, _presetNotifier, _templatesProvider);
            return new TabCollectionsViewModel(model);
        }

        private TabCollectionsViewModel CreateCollectionsViewModel(ICategoryConfig category)
        {
            // Missing category data, whether no provider categories, no identifier match or no
            // children, gives an empty tab rather than an error.
            var categories = GetCollectionsList(category) ?? Enumerable.Empty<INewTemplateCollectionModel>();

            // Select is deferred, so the child CollectionViewModels are built only when
            // PresetsCollectionsViewModel enumerates the sequence, and built again on each
            // enumeration.
            var collections = new PresetsCollectionsViewModel(PresetType.Default, category,
                categories.Select(d => CreatePresetsCollectionViewModel(PresetType.Default,d)), _presetImageCreator, _templatesProvider);

            return new TabCollectionsViewModel(collections);
        }

        private IEnumerable<INewTemplateCollectionModel>? GetCollectionsList(ICategoryConfig category)
        {
            var categories = _templatesProvider?.GetAllCategories();

            if (categories == null) return null;

            // Matches by Identifier; if identifiers repeat, the first matching category wins.
            var categoryModel = categories.FirstOrDefault(x => x.Identifier == category.Identifier);

            return categoryModel?.Children;
        }

        private CollectionViewModel CreatePresetsCollectionViewModel(PresetType type, INewTemplateCollectionModel model)
        {
            // Each child collection keeps its own Name as the collection title.
            return new CollectionViewModel(type, CreatePresetsList(model), model.Name);
        }
        
        private TabCollectionsViewModel CreateExternalPresetsCollectionViewModel()
        {
            var categories = _templatesProvider.GetExternalCollections();
            // External collections are not matched by identifier; each returned collection's
            // Children become its presets directly.
            var collections = new ExternalPresetsListViewModel(PresetType.External,categories.Select(category=> CreatePresetsCollectionViewModel(PresetType.External, category)),_presetImageCreator, _presetNotifier, _templatesProvider);
            return new TabCollectionsViewModel(collections);
        }

        /// <summary>
        /// This overload serves User and Favorites, wrapping all their presets in a single
        /// collection with an empty name.
        /// </summary>
        private List<CollectionViewModel> CreatePresetsCollectionViewModel(PresetType type)
        {
            return new List<CollectionViewModel>
            {
                new(type, CreatePresetsList(type), string.Empty)
            };
        }

        private IEnumerable<PresetViewModel> CreatePresetsList(INewTemplateCollectionModel category)
        {
            // Children is assumed non-null here; the null-forgiving operator only suppresses the
            // compiler's nullability warning.
            return category.Children!.Select(item => new PresetViewModel(item));
        }
        
        /// <summary>
        /// Only User and Favorites produce items; any other type returns the empty list created
        /// first.
        /// </summary>
        private IEnumerable<PresetViewModel> CreatePresetsList(PresetType type)
        {
            var items = new List<PresetViewModel>();

            switch (type)
            {
                case PresetType.User:
                    // With a null provider or a null template list, the null-conditional chain
                    // yields null, which replaces the empty list, so the method then returns null.
                    items = _templatesProvider?.GetUserTemplates()?
                        .Select(item => new PresetViewModel(item)).ToList();
                    break;
                case PresetType.Favorites:
                    items = _templatesProvider?.GetFavoriteTemplates()?
                        .Select(item => new PresetViewModel(item)).ToList();
                    break;
            }

            return items;
        }
    }
}
