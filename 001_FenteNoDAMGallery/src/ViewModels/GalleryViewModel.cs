/*
 * Hosts the gallery screen. It builds the model, header, size layout and navigation parts around
 * one image collection and one row list, and forwards the gallery manager's move and selection
 * events to them. Image updates, removals, aspect-ratio changes and row-density changes all lead
 * into the debounced recalculation of the sizes part. Finished layouts are applied on the
 * dispatcher: rows and images are replaced, navigation gets the row offsets, the header gets
 * statistics, and the current image is restored unless a selection change is still running.
 * Choosing an image leaves a tool module first, then opens or loads the image according to the
 * module now shown.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;
using System.Collections.Generic;
using System.Linq;
using Prism.Events;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.MVVM.Commands;
using Common.Settings;
using Common.UI.Interfaces.MenuItems;
using Common.Web;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Helpers;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Gallery.Collections;
using FenteNo.DAM.Gallery.Helpers;
using FenteNo.DAM.Gallery.Interfaces;
using FenteNo.DAM.Gallery.MenuItems.GalleryHeader.Filtering;
using FenteNo.DAM.Gallery.Models;

namespace FenteNo.DAM.Gallery.ViewModels
{
    public class GalleryViewModel : Common.MVVM.ObservableItem, INavigateAware, IGalleryImageViewModelUIBehavior
    {
        private readonly IDispatcher _dispatcher;
        private readonly ICommonCommandMediatorContainer _commandMediator;
        private readonly GalleryModel _model;
        /// <summary>
        /// The same list instance is handed to the navigation part, so it is refilled in place
        /// rather than reassigned; a new list would leave navigation reading the old rows.
        /// </summary>
        private readonly List<GalleryImagesRowViewModel> _imagesRows;
        private readonly INavigationManager _navigationManager;
        private readonly IRightPanelNavigationModel _rightPanelNavigationModel;
        private readonly IMaskNavigator _maskNavigator;
        /// <summary>
        /// The debounce window used by the sizes part's timer.
        /// </summary>
        private readonly TimeSpan _tileRecalculationDelay = TimeSpan.FromSeconds(0.25);
        /// <summary>
        /// Set after a user picks an image and cleared on folder change. While it is false,
        /// SelectImage passes index -1 instead of looking up the model's selected image.
        /// </summary>
        private bool _isImageSelectedByUser;
        /// <summary>
        /// True while an image change is awaited, so a layout finishing in between does not
        /// override the user's pick.
        /// </summary>
        private bool _isImageChanging;
        private bool _isTutorialAvailable = true;
        /// <summary>
        /// A one-shot suppression: the DisableAutoselect event clears it, and the next SelectImage
        /// skips automatic selection and sets it again.
        /// </summary>
        private bool _isCanSelectAutomatically = true;
        private bool _isDragging;

        public GalleryImagesCollection Images { get; }
        public GalleryHeaderViewModel HeaderViewModel { get; }
        public GalleryNavigationViewModel Navigation { get; }

        public List<GalleryImagesRowViewModel> ImagesRows => _imagesRows; 

        public GallerySizesViewModel Sizes { get; }

        public bool IsTutorialAvailable
        {
            get => _isTutorialAvailable;
            private set => SetProperty(ref _isTutorialAvailable, value);
        }

        public bool IsDragging
        {
            get => _isDragging;
            set => SetProperty(ref _isDragging, value);
        }

        public DelegateCommand<List<string>> OpenDraggedImagesCommand { get; set; }
        public Action ScrollIntoViewSelectItem { get; set; }

        public GalleryViewModel(
            IContextMenuItemsFactory menuItemsFactory,
            GalleryManager galleryManager,
            IDispatcher dispatcher,
            INodeManager nodeManager,
            IPreviewManager previewManager,
            IRawJpgPairManager rawJpgPairManager,
            IImageImportingManager imageAttributesManager,
            IVideoAttributesManager videoAttributesManager,
            ITaskManager taskManager,
            IDAMSettings damSettings,
            IDAMStateSettings settings,
            IEventMediatorContainer mediatorContainer,
            IFilterMenuItemsCollection filterSettingsMenuItems,
            IDateIntervalFormatter dateIntervalFormatter,
            IEventAggregator eventAggregator,
            INavigationManager navigationManager,
            IRightPanelNavigationModel rightPanelNavigationModel,
            GalleryImagesCollection galleryImagesCollection,
            IPluginManager pluginManager,
            IPluginHelper pluginHelper,
            ILicenseChecker licenseChecker,
            PreferredItemHeightManager preferredItemHeightManager,
            IImageComposerStorage imageComposerStorage,
            ICommonSettings commonSettings,
            IExtensionsManager extensionsManager,
            IMaskNavigator maskNavigator)
        {
            galleryManager.OrThrowIfNull(nameof(galleryManager));
            
            _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));

            nodeManager.NodeNavigator.CurrentNodeChanged += OnNodeChanged;
            _navigationManager = navigationManager;
            _rightPanelNavigationModel = rightPanelNavigationModel;
            _maskNavigator = maskNavigator;
            Images = galleryImagesCollection;

            galleryManager.ImageSelector = Images;

            _model = new GalleryModel(
                galleryManager,
                menuItemsFactory,
                nodeManager,
                previewManager,
                taskManager,
                rawJpgPairManager,
                this,
                damSettings,
                mediatorContainer,
                eventAggregator,
                navigationManager,
                imageAttributesManager,
                videoAttributesManager,
                pluginHelper,
                preferredItemHeightManager,
                imageComposerStorage);

            licenseChecker.IsLiteVersionChanged += OnIsLiteVersionChanged; 

            _imagesRows = new List<GalleryImagesRowViewModel>();

            Images.CurrentImageChanged += ImagesOnCurrentImageChanged;

            HeaderViewModel = new GalleryHeaderViewModel(
                rawJpgPairManager,
                _model,
                Images,
                mediatorContainer,
                filterSettingsMenuItems,
                dateIntervalFormatter,
                settings,
                eventAggregator,
                commonSettings);

            Sizes = new GallerySizesViewModel(
                _tileRecalculationDelay,
                () => _model.GetSortedImages(),
                dispatcher);
            Sizes.SizesRecalculated += OnSizesRecalculated;

            Navigation = new GalleryNavigationViewModel(Images,
                _imagesRows,
                Sizes,
                rightPanelNavigationModel,
                pluginManager,
                pluginHelper
                );

            _commandMediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            galleryManager.NextImageSelected += Navigation.OnMoveRightRequested;
            galleryManager.PreviousImageSelected += Navigation.OnMoveLeftRequested;
            galleryManager.UpperImageSelected += Navigation.OnMoveUpRequested;
            galleryManager.LowerImageSelected += Navigation.OnMoveDownRequested;
            galleryManager.FirstInRowImageSelected += Navigation.OnMoveFirstInRowRequested;
            galleryManager.LastInRowImageSelected += Navigation.OnMoveLastInRowRequested;
            galleryManager.FirstImageSelected += Navigation.OnMoveFirstRequested;
            galleryManager.LastImageSelected += Navigation.OnMoveLastRequested;
            galleryManager.PageUpImageSelected += Navigation.OnMovePageUpRequested;
            galleryManager.PageDownImageSelected += Navigation.OnMovePageDownRequested;
            galleryManager.AllImagesSelected += Images.SelectAll;
            galleryManager.AllImagesDeselected += Images.DeselectAll;
            galleryManager.DisableAutoselect += OnDisableAutoselect;

            // Runs last, because applying the stored item height sets the row density on the
            // already-created Sizes.
            Init(damSettings);
        }

        private void OnIsLiteVersionChanged(bool isLiteVersion) 
        {
            IsTutorialAvailable = !isLiteVersion;
        }

        public void OnNavigateTo()
        {
            _model.NavigateTo();

            ScrollIntoViewSelectItem?.Invoke();
            // Refreshes previews after scrolling to the selected image on entry.
            UpdateImagesPreviews();
        }

        public void OnNavigateFrom()
        {
            _model.NavigateFrom();
        }

        private void Init(IDAMSettings damSettings)
        {
            _model.ImagesUpdated += OnImagesUpdated;
            _model.ImagesRemoved += OnImagesRemoved;

            _model.PreferredItemHeightChanged += OnPreferredItemHeightChanged;
            // Applies the stored height once at once instead of waiting for the first change
            // event.
            OnPreferredItemHeightChanged(damSettings.SelectedGalleryItemHeight);
        }

        private async Task ExitFromImageEditingMode(GalleryImageViewModel selectedItem)
        {
            if(selectedItem == null)
            {
                return;
            }

            var currentNavigationPanel = NavigationManager.Instance.GetCurrentModule();

            // Listed modules keep their current view. Any other module counts as a tool mode, and
            // picking an image leaves it for the image view, or for the unavailable image's screen
            // when the image is not accessible.
            switch(currentNavigationPanel)
            {
                case NavigationToViewEnum.AdjustView:
                case NavigationToViewEnum.Edit:
                case NavigationToViewEnum.Gallery:
                case NavigationToViewEnum.Play:
                case NavigationToViewEnum.Settings:
                case NavigationToViewEnum.Load:
                case NavigationToViewEnum.Start:
                    break;
                default:
                    var navigationView = selectedItem.IsAccessible
                        ? NavigationToViewEnum.AdjustView
                        : NavigationToViewEnum.LostImage;
                    _rightPanelNavigationModel.ExitToolsTab();
                    _maskNavigator.NavigateToAllMasksTab();
                    await NavigationManager.Instance.NavigateToModuleAsync(navigationView);
                    // Processes queued Windows messages before control returns to the caller,
                    // which next selects and opens the image.
                    System.Windows.Forms.Application.DoEvents();
                    break;
            }
        }

        private async void ImagesOnCurrentImageChanged(GalleryImageViewModel selectedItem)
        {
            try
            {
                // Cleared in finally, so an exception while leaving edit mode or opening the image
                // cannot leave automatic selection blocked.
                _isImageChanging = true;

                // Leaving the tool module first is what lets OpenCurrentImage run Open: from a
                // tool module with an accessible image, navigation goes to AdjustView and
                // CanOpenCurrentImage is then true.
                await ExitFromImageEditingMode(selectedItem);

                _isImageSelectedByUser = true;
                _model.SelectImage(selectedItem?.Model.DamModel, selectedItem?.Model?.PreviewImage);
                OpenCurrentImage();
                
                // Skips a navigation update when navigation already holds this image.
                if(selectedItem != Navigation.SelectedImage)
                {
                    Navigation.UpdateSelected(selectedItem);
                }
            }
            finally
            {
                _isImageChanging = false;
            }
        }

        private void OnPreferredItemHeightChanged(PreferredItemHeightEnum preferredHeight)
        {
            var cellsInRowCount = PreferredItemHeightHelper.ToCellsInRowCount(preferredHeight);
            // The setter ignores an unchanged count, so only a real density change schedules a new
            // layout.
            Sizes.CellsInRowCount = cellsInRowCount;

            UpdateImagesPreviews();
        }

        private void UpdateImagesPreviews()
        {
            Images.UpdateImagesPreviews();
        }

        private void OnNodeChanged(CatalogNodeModel nodeModel)
        {
            HeaderViewModel.SetCurrentNode(nodeModel);

            // The next layout for the new folder no longer restores the old selection.
            _isImageSelectedByUser = false;
        }

        private void OnImagesUpdated()
        {
            Sizes.ScheduleSizesRecalculation();
        }

        private void OnImagesRemoved()
        {
            Sizes.ScheduleSizesRecalculation();
        }

        private void OpenCurrentImage()
        {
            // Open takes priority; Load runs only when the load screen is current.
            if(CanOpenCurrentImage())
            {
                _commandMediator.FilesCommands.Open.Execute();
                return;
            }

            if(_navigationManager.IsCurrentModule(NavigationToViewEnum.Load))
            {
                _commandMediator.FilesCommands.Load.Execute();
            }
        }

        private static bool CanOpenCurrentImage()
        {
            var current = NavigationManager.Instance.GetCurrentModule();
            // Opening happens only from the image view, the unavailable image's screen or Play.
            // Otherwise Load triggers the load command instead.
            return current is NavigationToViewEnum.AdjustView or NavigationToViewEnum.LostImage ||
                current == NavigationToViewEnum.Play;
        }

        private void OnSizesRecalculated(List<GalleryImageViewModel> sortedImages, List<GalleryImagesRowViewModel> rows)
        {
            // The offsets are captured before dispatching, in row order, for navigation's
            // row-based moves.
            var rowsOffsets = rows.Select(x => x.VerticalOffset).ToArray();

            // Invoke waits until the dispatcher has applied the whole update; the rows are
            // replaced before the images so both views share one layout.
            _dispatcher.Invoke(() =>
            {
                ImagesRows.Clear();
                ImagesRows.AddRange(rows);

                Images.Replace(sortedImages);
                Navigation.SetRowsOffsets(rowsOffsets);
                HeaderViewModel.UpdateImagesStatistic(Images.Count, Images.MinImageDate, Images.MaxImageDate);
                
                if (!_isImageChanging)
                {
                    SelectImage();
                }
            });
        }

        private void SelectImage()
        {
            var selectedModels = _model.GetSelectedImageModels();
            int selectedIndex = -1;
            
            if (Images.HasItems() && _isImageSelectedByUser)
            {
                var current = _model.GetSelectedImageModel();
                var item = Images.FirstOrDefault(x => x.Model.DamModel == current);
                // An image that is no longer listed gives an index from IndexOf on the default
                // value returned by FirstOrDefault.
                selectedIndex = Images.IndexOf(item);

                // Multiselection is restored only when the model holds more than one selected
                // image.
                if (selectedModels.Count > 1)
                {
                    Images.SetItemsMultiselected(selectedModels);
                }
            }
            
            
            if (_isCanSelectAutomatically)
            {
                Images.SetCurrentItemByIndex(selectedIndex);
            }
            else
            {
                _isCanSelectAutomatically = true;
            }
           
        }

        private void OnDisableAutoselect()
        {
            _isCanSelectAutomatically = false;
        }
        void IGalleryImageViewModelUIBehavior.UIAspectRatioChanged()
        {
            // Posted instead of called directly, so the timer is started on the dispatcher's
            // thread whatever thread raised the change.
            _dispatcher.BeginInvoke(() =>
            {
                Sizes.ScheduleSizesRecalculation();
            });
        }
    }
}
