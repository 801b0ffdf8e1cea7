using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using Common.Core.Tasks;
using Common.Infrastructure;
using Common.Infrastructure.Images;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Gallery.Interfaces;
using FenteNo.DAM.Gallery.Models;
using FenteNo.DAM.Gallery.VirtualCanvas;
using FenteNo.DAM.Infrastructure.Enums;
using FenteNo.DAM.Infrastructure.Interfaces;
using IDAMImageModel = FenteNo.DAM.Core.Models.IDAMImageModel;
using System.Windows;
using System.Windows.Input;

namespace FenteNo.DAM.Gallery.ViewModels
{
    /// <summary>
    /// View Model for single image in image gallery
    /// </summary>
    public class GalleryImageViewModel : ObservableItem, IVirtualChild, IGalleryImageModelBehavior, IGalleryImageViewModel, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Checked and set in Dispose(bool), which can also run from the finalizer thread, so the
        /// flag is volatile to make a finished disposal visible across threads and stop a second
        /// pass.
        /// </summary>
        private volatile bool _disposed;
        private readonly INodeManager _nodeManager;
        private readonly IContextMenuItemsFactory _menuItemsFactory;
        private readonly IDAMSettings _settings;
        private readonly IPluginHelper _pluginHelper;
        private readonly IDAMImageModel _damImageModel;
        private IGalleryImageViewModelBehavior<GalleryImageViewModel> _galleryImageViewModelBehavior;
        private IGalleryImageViewModelUIBehavior _galleryImageViewModelUIBehavior;
        private bool _isMultiSelected = false;
        private double _horizontalStripePreviewWidth;
        private double _horizontalStripePreviewHeight;
        private bool _isPreviewUpdateInProgress;
        private string _toolTipText;
        /// <summary>
        /// Translated once when the view model is created, so a later language switch does not
        /// change the tooltip of an existing tutorial item.
        /// </summary>
        private readonly string _tutorialToolTip = "Explore <AppName> with this sample photo".Translate();

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Index in the gallery list of images.
        /// Used by keyboard navigation.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Bounds of the image in gallery view
        /// </summary>
        public Rect GalleryBounds { get; set; }

        /// <summary>
        /// Bounds of the preview image in horizontal stripe
        /// </summary>
        public Rect HorizontalStripeBounds { get; set; }

        /// <summary>
        /// Image model
        /// </summary>
        public IGalleryImageModel Model { get; }

        /// <summary>
        /// Image attributes visual elements using in UI
        /// </summary>
        public GalleryImageAttributesViewModel AttributesViewModel { get; }

        /// <summary>
        /// Context menu items
        /// </summary>
        public ObservableCollection<ICommonMenuItem> ImageContextMenuItems => GetContextMenuItems();

        /// <summary>
        /// Action that triggers navigating to another image on single image develop view.
        /// </summary>
        public Action NavigateToImage { get; set; }

        /// <summary>
        /// Action that triggers navigating to another gallery.
        /// </summary>
        public Action NavigateToGallery { get; set; }

        /// <summary>
        /// Flag which indicates if this image is video. Needed for binding.
        /// </summary>
        public bool IsVideo => Model.DamModel.IsVideo;

        /// <summary>
        /// Video duration
        /// </summary>
        public TimeSpan Duration => Model.DamModel.VideoDuration;

        /// <summary>
        /// Indicates whether an image should be highlighted in the gallery.
        /// </summary>
        public bool IsSuperSelected => Model.IsSuperSelected;

        /// <summary>
        /// Image preview
        /// </summary>
        public IImageControl Preview => (Model as IPreviewGalleryImageModel)?.PreviewImage?.UniformImage;

        /// <summary>
        /// File name.
        /// </summary>
        public string Name => Path.GetFileNameWithoutExtension(Model?.FileName);

        /// <summary>
        /// Flag to indicate if the raw file type attribute is true.
        /// </summary>
        public bool IsRaw => Model?.DamModel?.IsRaw == true;

        /// <summary>
        /// The stripe uses the uniform-to-fill variant of the same preview that Preview shows as
        /// uniform; both are null until the model implements IPreviewGalleryImageModel and has a
        /// preview image.
        /// </summary>
        public IImageControl StripePreview => (Model as IPreviewGalleryImageModel)?.PreviewImage?.UniformToFillImage;

        public bool AllowDrag => Model.AllowDrag;

        public bool IsVisible => Model.IsVisible;

        public double PreviewWidth { get; set; }

        public double PreviewHeight { get; set; }

        public double HorizontalOffset { get; set; }

        public double VerticalOffset { get; set; }

        public double ContainerSide { get; set; }

        private bool _isAccessible;

        /// <summary>
        /// Set from Model.IsPathAccessible at creation and changed afterwards only through the
        /// AccessibilityChanged and AccessibilityUpdated callbacks, which also raise
        /// AccessibilityAltered.
        /// </summary>
        public bool IsAccessible
        {
            get => _isAccessible;
            set => SetProperty(ref _isAccessible, value);
        }

        /// <summary>
        /// Only the view-model flag; SetIsMultiSelected copies the value to the model as well, so
        /// selection changes should go through that method to keep both in step.
        /// </summary>
        public bool IsMultiSelected
        {
            get => _isMultiSelected;
            set => SetProperty(ref _isMultiSelected, value);
        }

        public string ToolTipText
        {
            get => _toolTipText;
            set => SetProperty(ref _toolTipText, value);
        }

        /// <summary>
        /// Gets or sets horizontal stripe preview width.
        /// </summary>
        public double HorizontalStripePreviewWidth
        {
            get => _horizontalStripePreviewWidth;
            set => SetProperty(ref _horizontalStripePreviewWidth, value);
        }

        /// <summary>
        /// Gets or sets horizontal stripe preview height.
        /// </summary>
        public double HorizontalStripePreviewHeight
        {
            get => _horizontalStripePreviewHeight;
            set => SetProperty(ref _horizontalStripePreviewHeight, value);
        }

        /// <summary>
        /// Turned on only when preview animation is enabled in the settings, and turned off once a
        /// refreshed preview has arrived.
        /// </summary>
        public bool IsPreviewUpdateInProgress
        {
            get => _isPreviewUpdateInProgress;
            set => SetProperty(ref _isPreviewUpdateInProgress, value);
        }

        /// <summary>
        /// Flag which indicates if user attributes editing allows.
        /// </summary>
        public bool IsUserAttributesEnabled => Model.IsUserAttributesEnabled;

        #endregion Public Properties

        /// <summary>
        /// Raised after IsAccessible has been updated, so handlers already read the new value.
        /// </summary>
        public event Action AccessibilityAltered;

        #region Commands

        private DelegateCommand _navigateToSingleImageViewCommand;

        public DelegateCommand NavigateToSingleImageViewCommand => _navigateToSingleImageViewCommand ??
                                                                   (_navigateToSingleImageViewCommand = new DelegateCommand(NavigateToSingleImageViewExecute));

        private DelegateCommand _setCurrentImageCommand;

        /// <summary>
        /// Model.CanNavigateToSingleImageView is read only when the command is first built;
        /// DelegateCommand re-checks it only when RaiseCanExecuteChanged is called.
        /// </summary>
        public DelegateCommand SetCurrentImageCommand => _setCurrentImageCommand ??
                                                         (_setCurrentImageCommand = new DelegateCommand(StripeSetCurrentImageExecute, Model.CanNavigateToSingleImageView));

        private DelegateCommand _setSuperSelectCommand;

        public DelegateCommand SetSuperSelectCommand => _setSuperSelectCommand ??
                                                        (_setSuperSelectCommand = new DelegateCommand(SetSuperSelectCommandExecute));

        private DelegateCommand _setMultiselectCommand;

        public DelegateCommand SetMultiselectCommand => _setMultiselectCommand ??
                                                        (_setMultiselectCommand = new DelegateCommand(SetMultiselectCommandExecute));

        private DelegateCommand _setMultiselectRangeCommand;

        public DelegateCommand SetMultiselectRangeCommand => _setMultiselectRangeCommand ??
                                                        (_setMultiselectRangeCommand = new DelegateCommand(SetMultiselectRangeCommandExecute));

        private DelegateCommand _setMultiselectRightButtonCommand;

        public DelegateCommand SetMultiselectRightButtonCommand => _setMultiselectRightButtonCommand ??
                                                             (_setMultiselectRightButtonCommand = new DelegateCommand(SetMultiselectRightButtonCommandExecute));
        #endregion Commands

        #region Initialization

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="damImageModel">Instance of IDAMImageModel.</param>
        /// <param name="galleryManager">Instance of GalleryManager class.</param>
        /// <param name="nodeManager">Instance of NodeManager.</param>
        /// <param name="imageAttributesManager">Instance of ImageImportingManager.</param>
        /// <param name="previewManager">Instance of IPreviewManager.</param>
        /// <param name="commonPreviewTaskProvider">The preview tasks provider.</param>
        /// <param name="generatingPreviewTaskProvider">The generating preview tasks provider.</param>
        /// <param name="uiBehavior">Instance of IGalleryImageViewModelUIBehavior.</param>
        /// <param name="commandMediator">Instance of IDAMCommandMediatorContainer.</param>
        /// <param name="rawJpgPairManager">Instance of IRawJpgPairManager.</param>
        /// <param name="navigationManager">The navigation manager.</param>
        /// <param name="settings">The dam settings.</param>
        /// <param name="pluginHelper">Helper to provide necessary information for plugins.</param>
        public GalleryImageViewModel(
            IDAMImageModel damImageModel,
            GalleryManager galleryManager,
            INodeManager nodeManager,
            IImageImportingManager imageAttributesManager,
            IPreviewManager previewManager,
            PriorityQueuedTaskProvider commonPreviewTaskProvider,
            PriorityQueuedTaskProvider generatingPreviewTaskProvider,
            IContextMenuItemsFactory menuItemsFactory,
            IGalleryImageViewModelUIBehavior uiBehavior,
            IDAMCommandMediatorContainer commandMediator,
            IRawJpgPairManager rawJpgPairManager,
            INavigationManager navigationManager,
            IDAMSettings settings,
            IPluginHelper pluginHelper)
        {
            // The model is given this instance as its IGalleryImageModelBehavior and reports
            // preview, selection, accessibility and attribute changes back through the explicit
            // interface members below.
            Model = new GalleryImageModel(
                damImageModel,
                galleryManager,
                nodeManager,
                imageAttributesManager,
                previewManager,
                commonPreviewTaskProvider,
                generatingPreviewTaskProvider,
                this,
                navigationManager);

            // Built after Model because it wraps it; Init depends on this, since the tooltip reads
            // AttributesViewModel.IsTutorial.
            AttributesViewModel = new GalleryImageAttributesViewModel(Model, rawJpgPairManager, commandMediator);
            _nodeManager = nodeManager;
            _menuItemsFactory = menuItemsFactory;
            _galleryImageViewModelUIBehavior = uiBehavior;
            _settings = settings;
            _pluginHelper = pluginHelper;

            // These handlers keep damImageModel holding a reference to this view model until
            // Dispose removes them.
            _damImageModel = damImageModel;
            damImageModel.StartNavigateToImage += OnNavigateToImage;
            damImageModel.StartNavigateToGallery += OnNavigateToGallery;

            // Must run last: it reads Model, AttributesViewModel and _pluginHelper, which are all
            // assigned above.
            Init();
        }

        /// <summary>
        /// Disposes unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Class destructor
        /// </summary>
        ~GalleryImageViewModel()
        {
            // The finalizer path skips clearing the behavior references and disposing the
            // attributes view model and the model.
            Dispose(false);
        }

        #endregion Initialization

        #region Public Methods

        /// <summary>
        /// Checks equality of underlying model's Guid to given Guid
        /// </summary>
        /// <param name="imageModelGuid">Guid to check.</param>
        /// <returns>Bool flag.</returns>
        public bool GuidEquals(string imageModelGuid) => !string.IsNullOrEmpty(imageModelGuid) && Model.Guid.Equals(imageModelGuid);

        /// <summary>
        /// Adding image to virtual canvas
        /// </summary>
        public void BroughtIntoView() => AppearInVisibleRange();

        /// <summary>
        /// Remove image from virtual canvas
        /// </summary>
        public void BroughtOutOfView() => DisappearFromVisibleRange();

        public void SetSuperSelected(bool isSuperSelected)
        {
            // The model is updated first so that the change notification makes bindings read the
            // new value through Model.IsSuperSelected.
            Model.SetSuperSelected(isSuperSelected);
            RaisePropertyChanged(nameof(IsSuperSelected));
        }

        /// <summary>
        /// Sets whether the image is in the multiselected images.
        /// </summary>
        /// <param name="isMultiSelected">Flag determines the addition mode.</param>
        public void SetIsMultiSelected(bool isMultiSelected)
        {
            IsMultiSelected = isMultiSelected;
            Model.IsMultiSelected = IsMultiSelected;
        }

        /// <summary>
        /// Establishes behavior.
        /// </summary>
        /// <param name="behavior">Behavior to assign.</param>
        public void SetBehavior(IGalleryImageViewModelBehavior<GalleryImageViewModel> behavior) => _galleryImageViewModelBehavior = behavior;

        /// <summary>
        /// Establishes UI behavior.
        /// </summary>
        /// <param name="behavior">UI behavior to assign.</param>
        public void SetUIBehavior(IGalleryImageViewModelUIBehavior behavior) => _galleryImageViewModelUIBehavior = behavior;

        #endregion Public Methods

        #region Private Methods

        private void Init()
        {
            // Writes the field directly, so no change notification is raised while the object is
            // being built.
            _isAccessible = Model.IsPathAccessible;
            // A tutorial sample shows a fixed translated hint in place of its file name.
            ToolTipText = AttributesViewModel.IsTutorial ? _tutorialToolTip : GetFileName();
        }

        private string GetFileName()
        {
            // The Lightroom plugin shows just the file name with its extension; in all other cases
            // the stored FileName is shown as it is.
            return !_pluginHelper.IsLightroomPlugin ? Model.FileName : Path.GetFileName(Model.FileName);
        }

        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _galleryImageViewModelBehavior = null;
                _galleryImageViewModelUIBehavior = null;
                _damImageModel.StartNavigateToImage -= OnNavigateToImage;
                _damImageModel.StartNavigateToGallery -= OnNavigateToGallery;

                // Runs before Model is disposed because the attributes view
                // model wraps the model.
                AttributesViewModel.Dispose();
                Model.Dispose();
            }

            _disposed = true;
        }

        private ObservableCollection<ICommonMenuItem> GetContextMenuItems()
        {
            // A new collection is built on every read of ImageContextMenuItems, so each binding
            // read gets a fresh set of items from the factory.
            return new ObservableCollection<ICommonMenuItem>(_menuItemsFactory.GetContextMenuItems());
        }

        #endregion Private Methods

        #region Commands

        private void NavigateToSingleImageViewExecute()
        {
            Model.NavigateToSingleImageDevelopView();
        }

        private void StripeSetCurrentImageExecute()
        {
            // Selecting in the stripe goes through the same behavior call as a super-select click.
            _galleryImageViewModelBehavior?.ImageSelected(this);
        }

        private void SetSuperSelectCommandExecute()
        {
            _galleryImageViewModelBehavior?.ImageSelected(this);
        }

        /// <summary>
        /// Ctrl-click toggles the image: an unselected image is added, a selected one is removed,
        /// but the super-selected image is never removed this way. The right Ctrl key alone has no
        /// effect.
        /// </summary>
        private void SetMultiselectCommandExecute()
        {
            //Multiselect works only while left ctrl is held
            if (!Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                return;
            }

            //Add this image to multiselect
            if (!IsMultiSelected)
            {
                _galleryImageViewModelBehavior?.ImageMultiSelected(this);
                return;
            }

            //If image is already in multiselect, remove it from it,
            //but only if it is not super selected
            if (!IsSuperSelected)
            {
                _galleryImageViewModelBehavior?.ImageUnselected(this);
            }
        }

        private void OnNavigateToImage()
        {
            NavigateToImage?.Invoke();
        }

        private void OnNavigateToGallery()
        {
            NavigateToGallery?.Invoke();
        }

        private void SetMultiselectRightButtonCommandExecute()
        {
            _galleryImageViewModelBehavior?.ImageMultiSelectedRightButton(this);
        }

        private void SetMultiselectRangeCommandExecute()
        {
            _galleryImageViewModelBehavior?.ImageMultiSelectedRange(this);
        }

        #endregion Commands

        public void AppearInVisibleRange()
        {
            Model?.NotifyImageVisible();
        }

        public void DisappearFromVisibleRange()
        {
            Model?.NotifyImageHidden();
        }

        #region IGalleryImageModelBehavior

        void IGalleryImageModelBehavior.UIPreviewUpdated()
        {
            RaisePropertyChanged(nameof(Preview));
            RaisePropertyChanged(nameof(StripePreview));

            // The in-progress flag is cleared only once a preview really exists, so a notification
            // that arrives with no image keeps the animation running.
            if (IsPreviewUpdateInProgress && Preview != null)
            {
                IsPreviewUpdateInProgress = false;
            }
        }

        void IGalleryImageModelBehavior.ImageSelected()
        {
            _galleryImageViewModelBehavior?.ImageSelected(this);
        }

        void IGalleryImageModelBehavior.ImageMultiSelected()
        {
            _galleryImageViewModelBehavior?.ImageMultiSelected(this);
        }

        void IGalleryImageModelBehavior.ImageUnselected()
        {
            _galleryImageViewModelBehavior?.ImageUnselected(this);
        }

        void IGalleryImageModelBehavior.AspectRatioChanged()
        {
            _galleryImageViewModelUIBehavior?.UIAspectRatioChanged();
        }

        void IGalleryImageModelBehavior.AccessibilityChanged(bool accessibility)
        {
            IsAccessible = accessibility;
            AccessibilityAltered?.Invoke();
        }

        void IGalleryImageModelBehavior.IsRAWChanged()
        {
            AttributesViewModel?.IsRAWChanged();
        }

        void IGalleryImageModelBehavior.AccessibilityUpdated()
        {
            IsAccessible = Model.IsPathAccessible;
            AccessibilityAltered?.Invoke();
        }

        void IGalleryImageModelBehavior.ImageStateChanged()
        {
            AttributesViewModel.OnImageStateChanged();
        }

        void IGalleryImageModelBehavior.ImagePreviewUpdating(bool isUpdating)
        {
            // Non-short-circuit AND of two bools; the flag is true only when animation is enabled
            // and an update is under way.
            IsPreviewUpdateInProgress = _settings.GalleryPreviewAnimationEnabled & isUpdating;
        }

        void IGalleryImageModelBehavior.RawJpgTypeChanged(RawJpgType rawJpgType)
        {
            AttributesViewModel.DamImageModelOnRawJpgTypeChanged(rawJpgType);
        }

        void IGalleryImageModelBehavior.RatingUpdated(int rating)
        {
            AttributesViewModel.OnRatingUpdated(rating);
            // Rating is a sort key, so the gallery order is refreshed after a rating change.
            // Colour and flag changes below do not re-sort.
            _nodeManager.UpdateSorting(SortTypeEnum.Rating);
        }

        void IGalleryImageModelBehavior.ColorUpdated(ImageColorType imageColorType)
        {
            AttributesViewModel.OnColorUpdated(imageColorType);
        }

        void IGalleryImageModelBehavior.FlagUpdated(ImageFlagType imageFlagType)
        {
            AttributesViewModel.OnFlagUpdated(imageFlagType);
        }

        #endregion IGalleryImageModelBehavior

        /// <summary>
        /// Updates image color context.
        /// </summary>
        public Task UpdateColorContextAsync() => Model.UpdateColorContextAsync();
    }
}
