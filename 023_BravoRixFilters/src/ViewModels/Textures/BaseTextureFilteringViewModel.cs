using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Common.Collections;
using Common.MVVM;
using BravoRix.Filters.Interfaces;
using BravoRix.Filters.Models.Textures;

namespace BravoRix.Filters.ViewModels.Textures
{
    /// <summary>
    /// The category list above a texture chooser's grid: "all" first, then the categories of the
    /// grid's items, then an entry that opens the folder of the user's own textures. Choosing a
    /// category shows only its items in the grid.
    /// </summary>
    public abstract class BaseTextureFilteringViewModel : ObservableItem, IPopupItem
    {
        private readonly ITexturesModel _model;
        private readonly BaseTextureItemsCollectionViewModel _texturesCollection;
        private readonly TextureCategoryComparer _categoryComparer = new TextureCategoryComparer();

        private string _selectedFilteringItem;

        protected BaseTextureFilteringViewModel(ITexturesModel model, BaseTextureItemsCollectionViewModel texturesCollection)
        {
            _model = model;
            _texturesCollection = texturesCollection;
        }

        /// <summary>
        /// The entries of the list, as shown.
        /// </summary>
        public RangeObservableCollection<string> FilteringItems { get; } = new RangeObservableCollection<string>();

        /// <summary>
        /// The chosen entry. Choosing the custom-folder entry opens that folder and keeps the
        /// category chosen before.
        /// </summary>
        public string SelectedFilteringItem
        {
            get => _selectedFilteringItem;
            set
            {
                if (value != null && value == ShowCustomText)
                {
                    _model.ShowCustomItems();
                    RaisePropertyChanged();
                    return;
                }

                if (SetProperty(ref _selectedFilteringItem, value))
                {
                    _texturesCollection.FilterTextures(value == ShowAllText ? null : value);
                }
            }
        }

        protected abstract string ShowCustomText { get; }

        protected abstract string ShowAllText { get; }

        /// <summary>
        /// Chooses "all", so the grid shows every item.
        /// </summary>
        public void ResetSelectedCategory()
        {
            _selectedFilteringItem = ShowAllText;
            RaisePropertyChanged(nameof(SelectedFilteringItem));
            _texturesCollection.FilterTextures(null);
        }

        /// <summary>
        /// Builds the list again and chooses "all".
        /// </summary>
        public void ResetFilteringItems()
        {
            FilteringItems.Replace(GetFilteringItems());
            ResetSelectedCategory();
        }

        /// <summary>
        /// Builds the list again and keeps the chosen category while it still has items.
        /// </summary>
        public void UpdateTextureCategories()
        {
            List<string> items = GetFilteringItems();
            FilteringItems.Replace(items);

            if (_selectedFilteringItem == null || !items.Contains(_selectedFilteringItem))
            {
                ResetSelectedCategory();
            }
            else
            {
                RaisePropertyChanged(nameof(SelectedFilteringItem));
            }
        }

        private List<string> GetFilteringItems()
        {
            var categories = _texturesCollection.AllTextureItems
                .Select(x => x.Category)
                .Where(x => !string.IsNullOrEmpty(x))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(x => x, _categoryComparer);

            var items = new List<string> { ShowAllText };
            items.AddRange(categories);
            items.Add(ShowCustomText);
            return items;
        }
    }
}
