/*
 * Wraps one texture resource for a picker list. Most properties pass through the ResourceInfo, and
 * thumbnails are built on demand from its file path. The change command either applies the texture
 * through ITexturesModel or opens the shop when a membership license is missing. The license
 * checker is injected by the container in the constructor, and the model's lock event raises a
 * change for IsLockedByMembership. While a texture is being applied, the item listens to the
 * processing status reporter to keep IsApplying in step, and it drops that listener once
 * processing ends.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.ImageProcessing.Primitives;
using Common.MVVM;
using Common.Web.Licensing;
using Prism.Commands;
using FenteNo.Filters.Interfaces;
using BravoRix.Filters.Interfaces;
using BravoRix.Filters.Models.Textures;
using Unity;

namespace BravoRix.Filters.ViewModels.Textures
{
    public abstract class BaseImageTextureViewModel : ObservableItem, IImageTextureItem
    {
        private readonly IPreviewLoader _previewLoader;
        private readonly IProcessingStatusReporter _processingStatusReporter;
        private readonly string _customResourcePath;
        private readonly ResourceInfo _resourceInfo;

        /// <summary>
        /// Square size for the list thumbnail and wide size for the selected-texture preview.
        /// </summary>
        private readonly IntSize _textureSquarePreviewSize = new IntSize(128, 128);
        private readonly IntSize _textureRectanglePreviewSize = new IntSize(456, 128);

        private DelegateCommand _changeTextureCommand;
        private BitmapSource _textureSelectedPreview;
        private BitmapSource _texturePreview;
        private ITexturesModel _model;
        private bool _isApplying;
        private bool _isInProgress;

        public string FullName => _resourceInfo.FilePath;
        public string Name => _resourceInfo.Name;
        public string Category => _resourceInfo.Category;
        /// <summary>
        /// A substring test: any file path that contains the custom texture folder path counts as
        /// custom.
        /// </summary>
        public bool IsCustom => _resourceInfo.FilePath.Contains(_customResourcePath);
        public bool IsPromo => _resourceInfo.IsPromo;
        /// <summary>
        /// Locked only for a membership texture when the injected license checker reports no
        /// membership.
        /// </summary>
        public bool IsLockedByMembership => _resourceInfo.IsXMembership && !LicenseChecker.IsMembership;
        public bool IsMembership => _resourceInfo.IsXMembership;
        public bool IsPurchased => _resourceInfo.IsPurchased;
        public string Identifier => _resourceInfo.Identifier;
        public string PurchaseLink => _resourceInfo.PurchaseLink;
        public string MarketplaceProductId => _resourceInfo.MarketplaceProductId;
        public IReadOnlyList<string> Tags => _resourceInfo.Tags;
        public BitmapSource TexturePreview 
        { 
            get => _texturePreview;
            set => SetProperty(ref  _texturePreview, value);
        }
        public bool IsApplying 
        { 
            get => _isApplying;
            set => SetProperty(ref _isApplying, value);
        }
        /// <summary>
        /// Built on first read and cached; a null result is tried again on the next read.
        /// </summary>
        public BitmapSource TextureSelectedPreview => _textureSelectedPreview ?? (_textureSelectedPreview = GetTextureSelectedPreview());
        public DelegateCommand ChangeTextureCommand => _changeTextureCommand ?? (_changeTextureCommand = new DelegateCommand(ChangeTextureCommandExecute));

        [Dependency]
        public ILicenseChecker LicenseChecker { get; set; }

        public BaseImageTextureViewModel(ITexturesModel model, ResourceInfo resourceInfo, IPreviewLoader previewLoader, IProcessingStatusReporter processingReporter)
        {
            // Fills the [Dependency] LicenseChecker property first, as IsLockedByMembership reads
            // it.
            IOContainer.Instance.BuildUp(GetType(), this);
            _model = model;
            _model.UpdateTexturesLocks += OnUpdateTexturesLocks;
            _previewLoader = previewLoader;
            _resourceInfo = resourceInfo;
            _processingStatusReporter = processingReporter;
            _customResourcePath = _model.GetCustomTextureFolderPath();
        }

        public ResourceInfo GetResourceInfo()
        {
            return _resourceInfo;
        }

        /// <summary>
        /// Loads on the thread pool only when no preview exists yet, and otherwise returns an
        /// already completed task; the setter then raises its change notification from that worker
        /// thread.
        /// </summary>
        public Task PreloadTextureThumbnailsAsync()
        {
            var task = Task.CompletedTask;

            if (TexturePreview == null)
            {
                task = Task.Run(() => TexturePreview = GetTexturePreview());
            }

            return task;
        }
        
        public void PreloadTextureThumbnails()
        {
            if (TexturePreview == null)
            {
                TexturePreview = GetTexturePreview();
            }
        }

        /// <summary>
        /// Moves the lock subscription from the old model to the new one so only one model notifies
        /// this item; the new model must not be null.
        /// </summary>
        public void UpdateModel(ITexturesModel model)
        {
            if (_model != null)
            {
                _model.UpdateTexturesLocks -= OnUpdateTexturesLocks;
            }

            _model = model;
            _model.UpdateTexturesLocks += OnUpdateTexturesLocks;
        }

        /// <summary>
        /// Subscribes only on the switch from idle to applying so the handler is never added twice;
        /// a call with false unsubscribes.
        /// </summary>
        public void SetIsApplying(bool isApplying)
        {
            if (isApplying && !IsApplying)
            {
                _processingStatusReporter.StatusChanged += OnProcessingStatusChanged;
            }
            else if (!isApplying)
            {
                _processingStatusReporter.StatusChanged -= OnProcessingStatusChanged;
            }

            IsApplying = isApplying;
        }

        protected virtual BitmapSource GetTextureSelectedPreview()
        {
            return GetBitmapImage(_textureRectanglePreviewSize);
        }

        protected virtual BitmapSource GetTexturePreview()
        {
            return GetBitmapImage(_textureSquarePreviewSize);
        }

        /// <summary>
        /// A locked texture sends the user to the shop instead of being applied.
        /// </summary>
        protected virtual void LoadFile()
        {
            if (IsLockedByMembership)
            {
                _model.GoToShop();
                return;
            }

            _model.SetTexture(_resourceInfo);
        }

        /// <summary>
        /// After a false status it waits NextStatusDelayMS and then reads _isInProgress again.
        /// Example: false arrives and the wait starts, then true arrives and sets IsApplying; when
        /// the wait ends the flag is true, so nothing is cleared and the handler stays. Exceptions
        /// are caught here because an async void method has no task to carry them to a caller.
        /// </summary>
        private async void OnProcessingStatusChanged(bool isApplying, string name)
        {
            try
            {
                _isInProgress = isApplying;

                if (!isApplying)
                {
                    await Task.Delay(_processingStatusReporter.NextStatusDelayMS);
                }

                UpdateIsApplying();

                if (!_isInProgress)
                {
                    _processingStatusReporter.StatusChanged -= OnProcessingStatusChanged;
                }
            }
            catch (Exception ex)
            {
                Log.Warning($"Error on attempt to show/hide texture applying animation. {ex.Message}");
            }
        }

        public void UpdateIsApplying()
        {
            IsApplying = _isInProgress;
        }

        /// <summary>
        /// Returns null when the resource has no file path or the loader gives no result.
        /// </summary>
        private BitmapSource GetBitmapImage(IntSize size)
        {
            BitmapSource source = null;

            if (!string.IsNullOrEmpty(_resourceInfo?.FilePath))
            {
                var result = _previewLoader.GetThumbnailNative(_resourceInfo.FilePath, size);
                source = result?.GetData() ;
            }

            return source;
        }

        private void ChangeTextureCommandExecute()
        {
            WriteLog();
            LoadFile();
        }

        private void WriteLog()
        {
            // Logs only when there is a model and a resource name; the factory may return no
            // logger.
            if (_model != null && !string.IsNullOrEmpty(_resourceInfo?.Name))
            {
                LoggersFactory.CreatePerformanceLogger()
                              ?.WriteEffectLog(_model.GetParentFilterName(), _resourceInfo.Name);
            }
        }

        private void OnUpdateTexturesLocks()
        {
            // Lets bindings check the lock again against the current license.
            RaisePropertyChanged(nameof(IsLockedByMembership));
        }
    }
}
