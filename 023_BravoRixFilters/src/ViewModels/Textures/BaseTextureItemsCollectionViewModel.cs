using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.MVVM;
using Prism.Events;
using FenteNo.Filters.Helpers;
using FenteNo.Filters.Interfaces;
using BravoRix.Filters.DataModels;
using BravoRix.Filters.Interfaces;
using BravoRix.Filters.Models.Textures;

namespace BravoRix.Filters.ViewModels.Textures
{
    /// <summary>
    /// The grid of a texture chooser's popup: the "Add" tile, the user's own textures, bought and
    /// membership ones and those installed with the program. It shows the items of one category
    /// or all of them, and keeps the item of the model's current texture selected. Locked
    /// membership items stay in the grid; choosing one leads to the shop.
    /// </summary>
    public abstract class BaseTextureItemsCollectionViewModel : ObservableItem, IPopupItem
    {
        private readonly ITexturesModel _model;
        private readonly ISkyReplacementTexturesStorage _storage;
        private readonly IPreviewLoader _previewLoader;
        private readonly IEventAggregator _eventAggregator;
        private readonly IProcessingStatusReporter _processingReporter;
        private readonly AddTextureViewModel _addTextureItem;
        private readonly object _itemsLock = new object();

        private List<ITextureItem> _defaultItems = new List<ITextureItem>();
        private List<ITextureItem> _customItems = new List<ITextureItem>();
        private List<ITextureItem> _purchasedItems = new List<ITextureItem>();
        private List<ITextureItem> _xMembershipItems = new List<ITextureItem>();
        private bool _isDefaultTexturesInitialized;
        private bool _isRefreshPending;
        private string _filterKey;
        private IImageTextureItem _selectedImageTexture;

        /// <summary>
        /// Raised when another item, or none, becomes the selected one.
        /// </summary>
        public event Action SelectedTextureChanged;

        protected BaseTextureItemsCollectionViewModel(
            ITexturesModel model, ISkyReplacementTexturesStorage storage, TextureLoader textureLoader,
            IPreviewLoader previewLoader, IEventAggregator eventAggregator, IProcessingStatusReporter processingReporter)
        {
            _model = model;
            _storage = storage;
            _previewLoader = previewLoader;
            _eventAggregator = eventAggregator;
            _processingReporter = processingReporter;
            _addTextureItem = new AddTextureViewModel(model, textureLoader);
            _addTextureItem.NewTextureAdded += OnNewTextureAdded;
        }

        /// <summary>
        /// Starts with the given items shown; image items are taken again as this collection's own.
        /// </summary>
        protected BaseTextureItemsCollectionViewModel(
            IEnumerable<ITextureItem> textureItems, ITexturesModel model, ISkyReplacementTexturesStorage storage, TextureLoader textureLoader,
            IPreviewLoader previewLoader, IEventAggregator eventAggregator, IProcessingStatusReporter processingReporter)
            : this(model, storage, textureLoader, previewLoader, eventAggregator, processingReporter)
        {
            var items = textureItems
                .OrEmptyIfNull()
                .Select(item => item is IImageTextureItem imageItem
                    ? CreateTextureItem(model, imageItem, previewLoader, eventAggregator, processingReporter)
                    : item)
                .Where(item => item != null);
            TextureItems.Replace(items);
        }

        /// <summary>
        /// The items shown now: all items, or those of the chosen category.
        /// </summary>
        public RangeObservableCollection<ITextureItem> TextureItems { get; } = new RangeObservableCollection<ITextureItem>();

        /// <summary>
        /// Every item of the grid, whatever category is chosen: the "Add" tile when adding is
        /// allowed, then the user's own, bought, membership and installed textures.
        /// </summary>
        public IReadOnlyList<ITextureItem> AllTextureItems
        {
            get
            {
                lock (_itemsLock)
                {
                    var items = new List<ITextureItem>();
                    if (IsAddNewTextureAvailable)
                    {
                        items.Add(_addTextureItem);
                    }

                    items.AddRange(_customItems);
                    items.AddRange(_purchasedItems);
                    items.AddRange(_xMembershipItems);
                    items.AddRange(_defaultItems);
                    return items;
                }
            }
        }

        /// <summary>
        /// The textures of the packs the user bought.
        /// </summary>
        public IReadOnlyList<ITextureItem> PurchasedTextureItems
        {
            get
            {
                lock (_itemsLock)
                {
                    return _purchasedItems.ToList();
                }
            }
        }

        public IReadOnlyList<ResourceCategory> PromoCategories { get; protected set; }

        public IReadOnlyList<ResourceCategory> EmbeddedCategories { get; protected set; }

        public IReadOnlyList<ResourceCategory> PurchasedCategories { get; protected set; }

        public IImageTextureItem SelectedImageTexture
        {
            get => _selectedImageTexture;
            set
            {
                if (SetProperty(ref _selectedImageTexture, value))
                {
                    SelectedTextureChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// Whether the grid starts with the "Add" tile that loads a texture of the user's own.
        /// </summary>
        protected virtual bool IsAddNewTextureAvailable => true;

        protected abstract BaseImageTextureViewModel CreateImageTextureViewModel(
            ITexturesModel model, ResourceInfo resourceInfo, IPreviewLoader previewLoader, IEventAggregator eventAggregator,
            IProcessingStatusReporter processingReporter);

        /// <summary>
        /// A fresh item of this collection's kind for the texture of the given item.
        /// </summary>
        public BaseImageTextureViewModel CreateTextureItem(
            ITexturesModel model, IImageTextureItem imageItem, IPreviewLoader previewLoader, IEventAggregator eventAggregator,
            IProcessingStatusReporter processingReporter)
        {
            ResourceInfo resourceInfo = imageItem?.GetResourceInfo();
            if (resourceInfo == null)
            {
                return null;
            }

            return CreateImageTextureViewModel(model, resourceInfo, previewLoader, eventAggregator, processingReporter);
        }

        /// <summary>
        /// Lists the installed textures the first time it is called; they are taken from the
        /// storage when another chooser listed them already. Later calls only show what a load in
        /// the background brought meanwhile.
        /// </summary>
        public void InitializeDefaultTextures()
        {
            bool isChanged = false;

            if (!_isDefaultTexturesInitialized)
            {
                _isDefaultTexturesInitialized = true;

                List<ITextureItem> defaultItems = _storage?.AllTextureItems;
                if (defaultItems == null)
                {
                    defaultItems = GetTextureItems(_model.GetResources());
                    _storage?.UpdateAllItems(defaultItems);
                }
                else
                {
                    defaultItems = defaultItems.ToList();
                    UpdateModel(defaultItems);
                }

                lock (_itemsLock)
                {
                    _defaultItems = defaultItems;
                }

                isChanged = true;
            }

            lock (_itemsLock)
            {
                isChanged |= _isRefreshPending;
                _isRefreshPending = false;
            }

            if (isChanged)
            {
                RefreshTextureItems();
            }
        }

        /// <summary>
        /// Lists the user's own textures again; returns whether they differ from those shown.
        /// </summary>
        public bool TryUpdateCustomTextures()
        {
            List<ResourceInfo> resources = _model.GetCustomResources().OrEmptyIfNull().ToList();

            List<ITextureItem> customItems;
            lock (_itemsLock)
            {
                customItems = _customItems;
            }

            var shownPaths = customItems.Select(x => x.FullName);
            var foundPaths = resources.Select(x => x.FilePath);
            if (shownPaths.SequenceEqual(foundPaths, StringComparer.OrdinalIgnoreCase))
            {
                return false;
            }

            List<ITextureItem> newItems = GetTextureItems(resources, customItems);
            lock (_itemsLock)
            {
                _customItems = newItems;
            }

            RefreshTextureItems();
            return true;
        }

        /// <summary>
        /// Lists the membership textures again and shows them.
        /// </summary>
        protected void UpdateXMembershipItems()
        {
            LoadXMembershipItems();
            RefreshTextureItems();
        }

        /// <summary>
        /// Lists the textures of the bought packs again and shows them.
        /// </summary>
        protected void UpdatePurchasedItems()
        {
            LoadPurchasedItems();
            RefreshTextureItems();
        }

        /// <summary>
        /// Lists the membership and bought textures and loads their thumbnails; safe off the UI
        /// thread, as the shown items change only on the next <see cref="InitializeDefaultTextures"/>.
        /// </summary>
        protected void InitXMembershipItems()
        {
            LoadXMembershipItems();
            LoadPurchasedItems();

            List<ITextureItem> loadedItems;
            lock (_itemsLock)
            {
                loadedItems = _xMembershipItems.Concat(_purchasedItems).ToList();
                _isRefreshPending = true;
            }

            PreloadTextureThumbnails(loadedItems);
        }

        /// <summary>
        /// The items that the selection, the thumbnails and the filter act on.
        /// </summary>
        protected virtual IEnumerable<ITextureItem> GetTextures()
        {
            return AllTextureItems;
        }

        protected List<ITextureItem> GetTextureItems(IEnumerable<ResourceInfo> resources)
        {
            return GetTextureItems(resources, Enumerable.Empty<ITextureItem>());
        }

        /// <summary>
        /// Shows only the items of the given category; a null or empty key shows them all.
        /// </summary>
        internal virtual void FilterTextures(string key)
        {
            _filterKey = string.IsNullOrEmpty(key) ? null : key;
            RefreshTextureItems();
        }

        /// <summary>
        /// Selects the item of the texture named "category:name", or none when no item has it.
        /// </summary>
        public void UpdateSelection(string textureName)
        {
            SelectedImageTexture = string.IsNullOrEmpty(textureName)
                ? null
                : GetTextures()
                    .OfType<IImageTextureItem>()
                    .FirstOrDefault(x => string.Equals(TexturesOptionalDataHelper.GetOptionalDataInfo(x), textureName, StringComparison.Ordinal));
        }

        /// <summary>
        /// Shows all items again and selects the model's current texture.
        /// </summary>
        public void Reset()
        {
            _filterKey = null;
            RefreshTextureItems();
        }

        /// <summary>
        /// Loads the thumbnails of all items in the background.
        /// </summary>
        public void PreloadThumbnails()
        {
            foreach (IImageTextureItem item in GetTextures().OfType<IImageTextureItem>())
            {
                item.PreloadTextureThumbnailsAsync();
            }
        }

        /// <summary>
        /// Loads the thumbnails of the given items now.
        /// </summary>
        public void PreloadTextureThumbnails(IEnumerable<ITextureItem> textureItems)
        {
            foreach (IImageTextureItem item in textureItems.OrEmptyIfNull().OfType<IImageTextureItem>().ToList())
            {
                item.PreloadTextureThumbnails();
            }
        }

        /// <summary>
        /// Points every item at this collection's model, as items kept in the storage may still
        /// belong to an earlier chooser.
        /// </summary>
        public void UpdateModel()
        {
            UpdateModel(GetTextures());
        }

        private void UpdateModel(IEnumerable<ITextureItem> textureItems)
        {
            foreach (IImageTextureItem item in textureItems.OfType<IImageTextureItem>())
            {
                item.UpdateModel(_model);
            }
        }

        private void LoadXMembershipItems()
        {
            List<ITextureItem> oldItems;
            lock (_itemsLock)
            {
                oldItems = _xMembershipItems;
            }

            List<ITextureItem> newItems = GetTextureItems(_model.GetXMembershipResources(), oldItems);
            lock (_itemsLock)
            {
                _xMembershipItems = newItems;
            }
        }

        private void LoadPurchasedItems()
        {
            List<ITextureItem> oldItems;
            lock (_itemsLock)
            {
                oldItems = _purchasedItems;
            }

            List<ITextureItem> newItems = GetTextureItems(_model.GetPurchasedResources(), oldItems);
            lock (_itemsLock)
            {
                _purchasedItems = newItems;
            }
        }

        /// <summary>
        /// Keeps the existing item of a file, so its thumbnail is not loaded again.
        /// </summary>
        private List<ITextureItem> GetTextureItems(IEnumerable<ResourceInfo> resources, IEnumerable<ITextureItem> existingItems)
        {
            var existing = new Dictionary<string, ITextureItem>(StringComparer.OrdinalIgnoreCase);
            foreach (ITextureItem item in existingItems.Where(x => !string.IsNullOrEmpty(x.FullName)))
            {
                existing.TryAdd(item.FullName, item);
            }

            var items = new List<ITextureItem>();
            foreach (ResourceInfo resource in resources.OrEmptyIfNull().Where(x => x != null))
            {
                if (!string.IsNullOrEmpty(resource.FilePath) && existing.TryGetValue(resource.FilePath, out ITextureItem item))
                {
                    items.Add(item);
                    continue;
                }

                BaseImageTextureViewModel created = CreateImageTextureViewModel(_model, resource, _previewLoader, _eventAggregator, _processingReporter);
                if (created != null)
                {
                    items.Add(created);
                }
            }

            return items;
        }

        private void RefreshTextureItems()
        {
            IEnumerable<ITextureItem> items = GetTextures().ToList();
            if (_filterKey != null)
            {
                items = items.Where(x => string.Equals(x.Category, _filterKey, StringComparison.OrdinalIgnoreCase));
            }

            TextureItems.Replace(items);
            UpdateSelection(_model.TextureName);
        }

        private void OnNewTextureAdded(ResourceInfo resourceInfo)
        {
            if (resourceInfo == null)
            {
                return;
            }

            lock (_itemsLock)
            {
                bool isShown = _customItems.Any(x => string.Equals(x.FullName, resourceInfo.FilePath, StringComparison.OrdinalIgnoreCase));
                if (!isShown)
                {
                    BaseImageTextureViewModel created = CreateImageTextureViewModel(_model, resourceInfo, _previewLoader, _eventAggregator, _processingReporter);
                    if (created != null)
                    {
                        _customItems = _customItems.Append(created).ToList();
                    }
                }
            }

            RefreshTextureItems();
        }
    }
}
