/*
 * Base for a texture picker that shows the selected texture as a bitmap and falls back to a
 * built-in default image. Selection, reset, preload and model updates go to the item collection
 * and the filtering view models that subclasses assign. Opening the drop-down refills the items,
 * refreshes the categories and then preloads thumbnails.
 */
using FenteNo.Filters.Interfaces;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;
using BravoRix.Filters.Interfaces;
using BravoRix.Filters.Models.Textures;

namespace BravoRix.Filters.ViewModels.Textures
{
    public abstract class BaseImageTexturesViewModel : TexturesViewModel
    {
        private static string _pathToResources = @"pack://application:,,,/Aperty.Parts;component/023_BravoRixFilters/src/Resources/";

        private BitmapSource _selectedTextureBitmap;
        private DelegateCommand _dropDownOpenCommand;

        protected abstract string DefaultTextureBitmapName { get; }
        private string DefaultTextureBitmapPath => _pathToResources + DefaultTextureBitmapName;
        protected BitmapImage DefaultTextureBitmap { get; }
        public BaseTextureItemsCollectionViewModel TextureItemsCollection { get; protected set; }
        protected BaseTextureFilteringViewModel TextureFilteringViewModel { get; set; }
        public ObservableCollection<IPopupItem> PopupItems { get; protected set; }
        public override DelegateCommand DropDownOpenCommand => _dropDownOpenCommand ?? (_dropDownOpenCommand = new DelegateCommand(OnDropDownOpen));
        /// <summary>
        /// A reference comparison, which works because OnSelectedTextureChanged assigns this same
        /// DefaultTextureBitmap instance when nothing is selected.
        /// </summary>
        public override bool IsTextureObjectSelected => SelectedTextureBitmap != DefaultTextureBitmap;
        public BitmapSource SelectedTextureBitmap
        {
            get => _selectedTextureBitmap;
            set
            {
                SetProperty(ref _selectedTextureBitmap, value);
                // Raised by hand since IsTextureObjectSelected is computed from this bitmap.
                RaisePropertyChanged(nameof(IsTextureObjectSelected));
            }
        }

        protected BaseImageTexturesViewModel(ITexturesModel model) : base(model)
        {
            // DefaultTextureBitmapName is read from the base constructor, so a subclass override
            // must not depend on fields set in its own constructor.
            DefaultTextureBitmap = new BitmapImage(new Uri(DefaultTextureBitmapPath, UriKind.Absolute));
        }

        protected override ObservableCollection<ICommonMenuItem> GetMenuItems()
        {
            return new ObservableCollection<ICommonMenuItem>();
        }

        protected override void UpdateSelection(string textureName)
        {
            TextureItemsCollection?.UpdateSelection(textureName);
        }

        protected override void ResetSelections()
        {
            TextureItemsCollection?.Reset();
            TextureFilteringViewModel?.ResetSelectedCategory();
        }

        protected virtual void OnSelectedTextureChanged()
        {
            // TextureItemsCollection must be set by now; with no selected preview, the default
            // bitmap is shown.
            var bitmap = TextureItemsCollection.SelectedImageTexture?.TextureSelectedPreview;
            SelectedTextureBitmap = bitmap ?? DefaultTextureBitmap;
        }

        public override void PreloadThumbnails()
        {
            TextureItemsCollection?.PreloadThumbnails();
        }
        
        public override void UpdateModel()
        {
            TextureItemsCollection?.UpdateModel();
        }

        /// <summary>
        /// Lists the items, then loads the thumbnails of those that have none yet.
        /// </summary>
        private void OnDropDownOpen()
        {
            InitializeItems();
            PreloadThumbnails();
        }

        private void InitializeItems()
        {
            TextureItemsCollection.InitializeDefaultTextures();

            // When custom textures were updated, the filtering items are rebuilt; otherwise only
            // the categories are refreshed.
            if (TextureItemsCollection.TryUpdateCustomTextures())
            {
                TextureFilteringViewModel?.ResetFilteringItems();
            }
            else
            {
                TextureFilteringViewModel?.UpdateTextureCategories();
            }
        }
    }
}
