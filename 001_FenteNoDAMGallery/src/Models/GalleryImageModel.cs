/*
 * Tracks one gallery thumbnail for an IDAMImageModel. It registers itself as that model's
 * behavior, passes the model's selection, rating, flag and state events on to an
 * IGalleryImageModelBehavior, and loads previews only while the item is visible. Becoming visible
 * starts a metadata refresh whose continuation queues a small default preview. Each preview that
 * arrives is accepted only if it matches the model's current state hash, and then a follow-up load
 * for the size the current view needs is queued. Loads run on two PriorityQueuedTaskProvider
 * queues, one for original images and one for edited images, and hiding or disposing cancels
 * queued work and drops the preview.
 */
using System.Collections.Concurrent;
using Common.Core.Tasks;
using Common.Core.Tasks.OperationItems;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Images;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Interfaces.Managers;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Gallery.Interfaces;
using FenteNo.DAM.Infrastructure.Enums;
using FenteNo.DAM.Infrastructure.Interfaces;

namespace FenteNo.DAM.Gallery.Models
{
    /// <summary>
    /// Preview images gallery model.
    /// </summary>
    public class GalleryImageModel : IGalleryImageModel, IPreviewGalleryImageModel, IDAMImageModelBehavior, IDisposable
    {
        private readonly INodeManager _nodeManager;
        private readonly IPreviewManager _previewManager;
        /// <summary>
        /// Volatile so that reads of the flag on other threads see the latest value written by
        /// Dispose.
        /// </summary>
        private volatile bool _disposed;
        /// <summary>
        /// The Dispatcher of the thread that ran the constructor; every UI preview refresh is
        /// posted to it.
        /// </summary>
        private System.Windows.Threading.Dispatcher _uiDispatcher;
        private readonly GalleryManager _galleryManager;
        private readonly IImageImportingManager _imageAttributesManager;
        private readonly PriorityQueuedTaskProvider _commonPreviewTaskProvider;
        private readonly PriorityQueuedTaskProvider _generatingPreviewTaskProvider;
        /// <summary>
        /// Replaced each time the item becomes visible and cancelled on hide, so loads queued with
        /// an older token are stopped.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// A copy of the last accepted preview data without its image. Its StateHash and
        /// PreviewSize decide whether later previews or updates are needed, and null means nothing
        /// is shown.
        /// </summary>
        private IImagePreviewDataModel _displayedPreviewArgs;
        private IGalleryImageModelBehavior _galleryImageModelBehavior;
        private readonly INavigationManager _navigationManager;
        private IPreviewImage _previewImage;
        /// <summary>
        /// One queued load node per requested size, so a repeat request for the same size can
        /// re-prioritize the existing node instead of adding another load. Dispose sets this to
        /// null, which turns the enqueue paths into no-ops.
        /// </summary>
        private ConcurrentDictionary<PreviewSizeEnum, LinkedListNode<PriorityQueueItem<Action>>> _previewLoadOperationTokens;
        /// <summary>
        /// The node for the default small preview queued on first visibility, tracked separately
        /// from the per-size requests.
        /// </summary>
        private LinkedListNode<PriorityQueueItem<Action>> _defaultLoadOperationToken;
        /// <summary>
        /// Set through ImagePreviewUpdating and cleared when a UI refresh runs; while it is true,
        /// state changes re-report the updating state.
        /// </summary>
        private bool _isPreviewUpdating;

        /// <summary>
        /// Gets the <see cref="IDAMImageModel" />.
        /// </summary>
        /// <value>
        /// A <see cref="IDAMImageModel" />.
        /// </value>
        public IDAMImageModel DamModel { get; private set; }

        /// <inheritdoc />
        public bool IsPathAccessible => DamModel?.GetIsPathAccessible() ?? false;

        /// <inheritdoc />
        public string Guid => DamModel?.Guid ?? string.Empty;

        /// <inheritdoc />
        public string FileName => DamModel?.GetFileName();

        /// <inheritdoc />
        public IPreviewImage PreviewImage => _previewImage;

        /// <inheritdoc />
        public bool IsSuperSelected { get; private set; }

        /// <inheritdoc />
        public bool IsUserAttributesEnabled { get; private set; }

        /// <inheritdoc />
        public bool IsMultiSelected { get; set; }

        /// <inheritdoc />
        public bool AllowDrag => _nodeManager.CurrentNode?.CanDragImages ?? false;

        /// <inheritdoc />
        public bool IsVisible { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="GalleryImageModel" />.
        /// </summary>
        /// <param name="damModel">The <see cref="IDAMImageModel" />.</param>
        /// <param name="galleryManager">The <see cref="GalleryManager" />.</param>
        /// <param name="nodeManager">The <see cref="INodeManager" />.</param>
        /// <param name="imageAttributesManager">The <see cref="IImageImportingManager" />.</param>
        /// <param name="previewManager">The <see cref="IPreviewManager" />.</param>
        /// <param name="commonPreviewTaskProvider">The <see cref="PriorityQueuedTaskProvider"/> for common tasks.</param>
        /// <param name="generatingPreviewTaskProvider">The <see cref="PriorityQueuedTaskProvider"/> for generating preview tasks.</param>
        /// <param name="behavior">The <see cref="IGalleryImageModelBehavior" />.</param>
        /// <param name="navigationManager">The <see cref="INavigationManager" />.</param>
        public GalleryImageModel(IDAMImageModel damModel, GalleryManager galleryManager, INodeManager nodeManager,
            IImageImportingManager imageAttributesManager, IPreviewManager previewManager, PriorityQueuedTaskProvider commonPreviewTaskProvider,
            PriorityQueuedTaskProvider generatingPreviewTaskProvider, IGalleryImageModelBehavior behavior, INavigationManager navigationManager)
        {
            // Only the four managers and the model are null-checked; the task providers, behavior
            // and navigation manager are stored as given.
            _nodeManager = nodeManager.OrThrowIfNull(nameof(nodeManager));
            DamModel = damModel.OrThrowIfNull(nameof(damModel));
            _galleryManager = galleryManager.OrThrowIfNull(nameof(galleryManager));
            _imageAttributesManager = imageAttributesManager.OrThrowIfNull(nameof(imageAttributesManager));
            _previewManager = previewManager.OrThrowIfNull(nameof(previewManager));
            _cancellationTokenSource = new CancellationTokenSource();
            _commonPreviewTaskProvider = commonPreviewTaskProvider;
            _generatingPreviewTaskProvider = generatingPreviewTaskProvider;
            _galleryImageModelBehavior = behavior;
            _navigationManager = navigationManager;
            // Init runs last, after DamModel is assigned, because it registers this instance with
            // that model.
            Init();
        }

        /// <inheritdoc />
        public void NotifyImageVisible()
        {
            if (_disposed)
            {
                return;
            }

            // An existing preview means the item was shown and not cleared since; ClearImage nulls
            // it on hide, so the next show reloads.
            if (PreviewImage is not null)
            {
                return;
            }

            // Only the hidden-to-visible transition starts loading; repeated visible notifications
            // before a preview arrives do nothing more.
            if (!IsVisible)
            {
                IsVisible = true;
                // Cancellation thrown while starting the metadata request is swallowed, and the
                // item stays marked visible.
                try
                {
                    // Re-registers for preview updates, which ClearImage unregisters on hide, and
                    // replaces the token source that was cancelled then.
                    DamModel?.SetBehaviorPreviewUpdated(this);
                    _cancellationTokenSource = new CancellationTokenSource();
                    GetPreview(_cancellationTokenSource.Token);
                }
                catch (OperationCanceledException)
                {
                }
            }
        }

        /// <inheritdoc />
        public void NotifyImageHidden()
        {
            if (!IsVisible || _disposed)
            {
                return;
            }

            // The behavior is told that updating stopped, and IsVisible is cleared before
            // ClearImage, so IsImageAvailable is already false for any preview callback arriving
            // during the clear.
            _galleryImageModelBehavior?.ImagePreviewUpdating(false);
            IsVisible = false;
            ClearImage();
        }

        /// <inheritdoc />
        public bool CanNavigateToSingleImageView() =>
            !(DamModel?.Equals(_galleryManager?.CurrentSelectedModel) ?? true);

        /// <inheritdoc />
        public void NavigateToSingleImageDevelopView()
        {
            SetCurrentImage();

            // Open is looked up through the shared command mediator and runs only when CanExecute
            // allows it; otherwise only the selection was raised.
            var filesManager = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands;
            if (filesManager.Open.CanExecute())
            {
                filesManager.Open.Execute();
            }
        }

        /// <inheritdoc />
        public async Task UpdateColorContextAsync()
        {
            // Skipped when hidden or with no preview. When the preview reports a changed color
            // context, the same preview is stored again and a UI refresh is posted.
            if (IsVisible && PreviewImage is not null)
            {
                var result = await PreviewImage.UpdateColorContextAsync().FreeContext();
                if (result)
                {
                    OnPreviewColorContextUpdated(PreviewImage);
                }
            }
        }

        /// <inheritdoc />
        public DateTime GetImageDateTime() => DamModel?.CaptureTime ?? DateTime.Today;

        /// <inheritdoc />
        public void SetSuperSelected(bool isSuperSelected) => IsSuperSelected = isSuperSelected;

        /// <inheritdoc />
        public void EnqueueUpdatePreview(CancellationToken cancellationToken)
        {
            // Queues a load at the size the view needs only when IsNeedToUpdatePreview finds the
            // shown preview stale.
            if (IsNeedToUpdatePreview())
            {
                EnqueueGetPreview(GetNeededPreviewSize(), cancellationToken);
            }
        }  
        
        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Init()
        {
            _previewLoadOperationTokens = new ConcurrentDictionary<PreviewSizeEnum, LinkedListNode<PriorityQueueItem<Action>>>();
            _uiDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            IsUserAttributesEnabled = true;
            if (DamModel is not null)
            {
                // Registers this instance as the model's IDAMImageModelBehavior; Dispose
                // unregisters it by passing null.
                DamModel?.SetBehavior(this);
            }
        }

        private void SetCurrentImage() => DamModel?.RaiseImageSelected();

        private void GetPreview(CancellationToken token)
        {
            if (DamModel is not null)
            {
                // The metadata refresh receives UpdatePreview as its continuation together with
                // the same token, so a hide that cancels the token also stops the default preview
                // request.
                _imageAttributesManager.ForceUpdateShortImagesMetadata(DamModel, token, UpdatePreview);
            }
        }

        private void UpdatePreview(CancellationToken token)
        {
            // Queues the default preview only if the request was not cancelled and no preview has
            // arrived in the meantime.
            if (!token.IsCancellationRequested && PreviewImage is null)
            {
                EnqueueGetDefaultPreview(token);
            }
        }

        /// <summary>
        /// A preview is worth rendering if none is shown, none has been recorded, it is forced, its
        /// state hash differs, or its size orders above the displayed one, and only while the image
        /// is available. For example, with the same hash and no force, an incoming size that orders
        /// below the displayed size is rejected.
        /// </summary>
        private bool IsNeedRenderPreview(IImagePreviewDataModel args) => (PreviewImage == null
                                                                          || _displayedPreviewArgs == null
                                                                          || args.IsForceUpdate
                                                                          || _displayedPreviewArgs?.StateHash != args.StateHash
                                                                          || _displayedPreviewArgs?.PreviewSize < args.PreviewSize)
                                                                         && IsImageAvailable();

        private bool IsNeedToUpdatePreview()
        {
            if (IsImageAvailable())
            {
                // The preview is stale when nothing is shown, when it was rendered for another
                // state hash than DamModel's current state, or when its size orders below what the
                // view needs now.
                return PreviewImage == null
                       || _displayedPreviewArgs == null
                       || _displayedPreviewArgs?.StateHash != DamModel?.CurrentState?.Hash
                       || _displayedPreviewArgs?.PreviewSize < GetNeededPreviewSize();
            }

            return false;
        }

        private PreviewSizeEnum GetNeededPreviewSize()
        {
            // Outside the gallery module the size is fixed at Width150Px; inside it, the size
            // follows the gallery's preferred preview size.
            if (!CheckIsInGalleryMode())
            {
                return PreviewSizeEnum.Width150Px;
            }

            return _galleryManager.PreferredPreviewSize;
        }

        private void OnPreviewColorContextUpdated(IPreviewImage preview)
        {
            SetPreview(preview);
            // The UI refresh is posted asynchronously through the captured dispatcher rather than
            // run inline.
            _uiDispatcher.BeginInvoke(UpdateUIPreview);
        }

        private void UpdateUIPreview()
        {
            // The updating flag is cleared even if the item was hidden before this ran; the
            // behavior is notified only while the image is available.
            _isPreviewUpdating = false;
            if (IsImageAvailable())
            {
                _galleryImageModelBehavior?.UIPreviewUpdated();
            }
        }

        private void SetPreview(IPreviewImage preview) => _previewImage = preview;

        private bool CheckIsInGalleryMode() => _navigationManager.IsCurrentModule(NavigationToViewEnum.Gallery);

        private void EnqueueGetPreview(PreviewSizeEnum neededPreviewSize, CancellationToken token)
        {
            // Nothing is queued while the item is hidden or disposed, or once Dispose has set the
            // token map to null.
            if (!IsImageAvailable() || _previewLoadOperationTokens is null)
            {
                return;
            }

            var priority = SubPriorityEnum.ImagePreview;
            // Preview loads use a separate priority while folders are being imported.
            if (_imageAttributesManager.IsFoldersImporting)
            {
                priority = SubPriorityEnum.ImagePreviewOnFoldersImporting;
            }

            var operationToken = GetPreviewLoadOperationToken(neededPreviewSize);

            // Edited images go to the generating queue and originals to the common queue. In both
            // cases the node is stored under its size so the next request for that size reuses it.
            if (!DamModel.IsOriginalState)
            {
                operationToken = EnqueueTask(_generatingPreviewTaskProvider, operationToken, neededPreviewSize, priority, token);

                SetPreviewLoadOperationToken(neededPreviewSize, operationToken);
                return;
            }

            operationToken = EnqueueTask(_commonPreviewTaskProvider, operationToken, neededPreviewSize, priority, token);

            SetPreviewLoadOperationToken(neededPreviewSize, operationToken);
        }

        private LinkedListNode<PriorityQueueItem<Action>> GetPreviewLoadOperationToken(PreviewSizeEnum size)
        {
            // Returns null when no node exists yet for the size, which makes EnqueueTask add a new
            // task.
            _previewLoadOperationTokens.TryGetValue(size, out var operationToken);

            return operationToken;
        }

        private void EnqueueGetDefaultPreview(CancellationToken token)
        {
            if (_disposed)
            {
                return;
            }

            var priority = SubPriorityEnum.DefaultImagePreview;

            var operationToken = _defaultLoadOperationToken;
            // The default size is Width120Px for an original image and Width300Px for an edited
            // one.
            PreviewSizeEnum neededPreviewSize = DamModel.IsOriginalState ? PreviewSizeEnum.Width120Px : PreviewSizeEnum.Width300Px;

            // An edited image whose 300px preview is not in the memory cache goes to the
            // generating queue. Every other case, including each original image, goes to the
            // common queue.
            if (!DamModel.IsOriginalState && !_previewManager.IsPreviewInMemoryCache(DamModel, PreviewSizeEnum.Width300Px))
            {
                operationToken = EnqueueTask(_generatingPreviewTaskProvider, operationToken, neededPreviewSize, priority, token);
                _defaultLoadOperationToken = operationToken;
                return;
            }
            operationToken = EnqueueTask(_commonPreviewTaskProvider, operationToken, neededPreviewSize, priority, token);
            _defaultLoadOperationToken = operationToken;
        }

        /// <summary>
        /// Sets the <see cref="IGalleryImageModelBehavior" />
        /// </summary>
        /// <param name="behavior">The <see cref="IGalleryImageModelBehavior" />.</param>
        public void SetBehavior(IGalleryImageModelBehavior behavior)
        {
            // Replaces the target of all forwarded events; null silences them because every
            // forward uses a null-conditional call.
            _galleryImageModelBehavior = behavior;
        }

        #region IDAMImageModelBehavior

        void IDAMImageModelBehavior.ImageSelected() => _galleryImageModelBehavior?.ImageSelected();

        void IDAMImageModelBehavior.ImageMultiSelected() => _galleryImageModelBehavior?.ImageMultiSelected();

        void IDAMImageModelBehavior.ImageUnselected() => _galleryImageModelBehavior?.ImageUnselected();

        void IDAMImageModelBehavior.ImageStateChanged()
        {
            _galleryImageModelBehavior?.ImageStateChanged();

            if (_isPreviewUpdating)
            {
                // Reports updating only when a preview is displayed and its hash differs from the
                // new state. For example, displayed hash A with state now B gives true, and no
                // displayed preview gives false.
                var state = _displayedPreviewArgs != null && _displayedPreviewArgs.StateHash != DamModel.CurrentState?.Hash;
                _galleryImageModelBehavior?.ImagePreviewUpdating(state);
            }
        }

        void IDAMImageModelBehavior.ImagePreviewUpdating(bool isUpdating)
        {
            // The flag is stored even while hidden, so ImageStateChanged and UpdateUIPreview see
            // it, but it is forwarded only while the image is available.
            _isPreviewUpdating = isUpdating;

            if (IsImageAvailable())
            {
                _galleryImageModelBehavior?.ImagePreviewUpdating(isUpdating);
            }
        }

        void IDAMImageModelBehavior.AccessibilityChanged(bool accessibility) => 
            _galleryImageModelBehavior?.AccessibilityChanged(accessibility);

        void IDAMImageModelBehavior.IsRAWChanged() => _galleryImageModelBehavior?.IsRAWChanged();

        void IDAMImageModelBehavior.AccessibilityUpdated() => _galleryImageModelBehavior?.AccessibilityUpdated();

        void IDAMImageModelBehavior.AspectRatioChanged() => _galleryImageModelBehavior?.AspectRatioChanged();

        void IDAMImageModelBehavior.PreviewUpdated(IImagePreviewDataModel args)
        {
            if (args is null)
            {
                return;
            }

            if (IsNeedRenderPreview(args))
            {
                // A renderable preview is still dropped unless it was made for the model's current
                // state, so loads queued for an older state never replace the thumbnail.
                if (DamModel.CurrentState?.Hash == args.StateHash)
                {
                    SetPreview(args.Preview);
                    // The stored copy keeps the guid, size, hash and force flag, with a null
                    // preview and IsStateImageUpdate set to false, for later comparisons only.
                    _displayedPreviewArgs = CreateDisplayedPreviewArgs(args);
                    // The color context update is started without awaiting it; any change it finds
                    // posts its own UI refresh.
                    UpdateColorContextAsync().DontAwait();
                    _uiDispatcher.BeginInvoke(UpdateUIPreview);
                    var neededPreviewSize = GetNeededPreviewSize();
                    // Follow-up load. For example, if the default Width120Px preview arrives while
                    // the gallery prefers another size, that size is queued with the current
                    // token. State-image updates and null previews trigger no follow-up.
                    if (IsImageAvailable() && args.Preview is not null && args.PreviewSize != neededPreviewSize
                        && args.IsStateImageUpdate is false)
                    {
                        var token = _cancellationTokenSource.Token;
                        EnqueueGetPreview(neededPreviewSize, token);
                    }
                }
            }
        }

        void IDAMImageModelBehavior.RawJpgTypeChanged(RawJpgType rawJpgType) => _galleryImageModelBehavior?.RawJpgTypeChanged(rawJpgType);

        void IDAMImageModelBehavior.RatingUpdated(int rating) => _galleryImageModelBehavior?.RatingUpdated(rating);

        void IDAMImageModelBehavior.ColorUpdated(ImageColorType imageColorType) => _galleryImageModelBehavior?.ColorUpdated(imageColorType);

        void IDAMImageModelBehavior.FlagUpdated(ImageFlagType imageFlagType) => _galleryImageModelBehavior?.FlagUpdated(imageFlagType);

        #endregion // IDAMImageModelBehavior

        private async Task SetImagePreviewAsync(PreviewSizeEnum neededPreviewSize, CancellationToken token)
        {
            if (!IsImageAvailable())
            {
                return;
            }

            var args = await _previewManager.GetPreviewAsync(DamModel, neededPreviewSize, token).FreeContext();

            // Availability is checked again after the await because the item may have been hidden
            // or disposed meanwhile. The result is handed to the model rather than shown here.
            if (args is not null && IsImageAvailable())
            {
                DamModel?.SetImagePreview(args);
            }
        }

        private LinkedListNode<PriorityQueueItem<Action>> EnqueueTask(PriorityQueuedTaskProvider provider,
            LinkedListNode<PriorityQueueItem<Action>> operationToken,
            PreviewSizeEnum size, SubPriorityEnum priority, CancellationToken token)
        {
            // Reuses a queued node when SetTaskPriority accepts the new priority; a null node or a
            // refused change adds a new task. The task blocks its worker on the async load through
            // Wait(token), so a cancelled token ends the wait with OperationCanceledException.
            if (operationToken is null || !provider.SetTaskPriority(operationToken, priority))
            {
                operationToken = provider.AddTask(() =>
                {
                    SetImagePreviewAsync(size, token).Wait(token);
                }, priority);
            }
            return operationToken;
        }

        private void ClearImage()
        {
            // Unregisters for preview updates first, then drops the preview, cancels the current
            // token and queued nodes, and forgets all recorded preview state so the next show
            // starts over.
            DamModel?.SetBehaviorPreviewUpdated(null);
            SetPreview(null);
            _cancellationTokenSource?.Cancel();
            CancelOperationTokens();
            _displayedPreviewArgs = null;
            _defaultLoadOperationToken = null;
            _previewLoadOperationTokens?.Clear();
        }

        private void CancelOperationTokens()
        {
            // Only nodes whose IsDataUsed is false are cancelled. CancelTask is called on both
            // providers because a node may have been queued on either one.
            var usedTokens =
                _previewLoadOperationTokens
                    ?.Values
                    ?.Where(x => x.Value.IsDataUsed is false).ToList();

            var generalTokens = _defaultLoadOperationToken;
            // A null default node counts as used here and is skipped.
            if (!(generalTokens?.Value.IsDataUsed ?? true))
            {
                _commonPreviewTaskProvider.CancelTask(generalTokens);
                _generatingPreviewTaskProvider.CancelTask(generalTokens);
            }

            foreach (var token in usedTokens ?? Enumerable.Empty<LinkedListNode<PriorityQueueItem<Action>>>())
            {
                _commonPreviewTaskProvider.CancelTask(token);
                _generatingPreviewTaskProvider.CancelTask(token);
            }
        }

        /// <summary>
        /// Overwrites any node already stored for the size; it does nothing once Dispose has set
        /// the map to null.
        /// </summary>
        private void SetPreviewLoadOperationToken(PreviewSizeEnum size, LinkedListNode<PriorityQueueItem<Action>> token) => _previewLoadOperationTokens?.AddOrUpdate(
            size, _ => token, (_, _) => token);

        private static ImagePreviewDataModel CreateDisplayedPreviewArgs(IImagePreviewDataModel args)
        {
            var result = new ImagePreviewDataModel(args.ImageGuid, null,
                args.PreviewSize, args.StateHash, args.IsForceUpdate, false);
            return result;
        }

        /// <summary>
        /// The single availability test used throughout: visible, not disposed, and still holding a
        /// model.
        /// </summary>
        private bool IsImageAvailable() => IsVisible && !_disposed && DamModel is not null;

        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            // Managed cleanup runs only on an explicit Dispose; the finalizer path skips it.
            if (disposing)
            {
                DamModel?.SetBehavior(null);
                ClearImage();
                _galleryImageModelBehavior = null;
                _displayedPreviewArgs = null;
                DamModel = null;
                // Disposed only after ClearImage has cancelled it.
                _cancellationTokenSource.Dispose();
                _previewLoadOperationTokens = null;
            }
            _disposed = true;
        }
        ~GalleryImageModel()
        {
            // The finalizer only marks the instance disposed and touches no other objects.
            Dispose(false);
        }
    }
}
