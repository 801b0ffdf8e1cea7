/*
 * Represents one open image. The constructors bind it to an image storage, a plugin manager and a
 * cancellation source. The load methods copy a decoded image and its info into that storage and
 * set up the render manager on it. Both public load methods run the same synchronous private
 * routine, which checks the token between steps and returns a completed task. CleanDocument marks
 * the document as cleaned and raises DocumentCleaned so that an owner can release its services.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Common.Core;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Services;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Plugin;
using CyraTo;

namespace FenteNo.Core.Documents
{
    public class LuminarImageDocument : ILuminarImageDocument
    {
        #region Constructor

        /// <summary>
        /// Raised from the first CleanDocument call, with this document as the argument.
        /// </summary>
        public Action<ILuminarImageDocument> DocumentCleaned;

        public string Guid { get; set; }

        #endregion

        #region IImageDocument

        public int LastSavedHistoryStep { get; set; }

        public INumberGeneratorService NumberGeneratorService { get; }

        public string ImagePath { get; set; }

        /// <summary>
        /// Starts as an empty list, so a new document has no layers rather than null.
        /// </summary>
        public List<ILayer> Layers { get; set; } = new List<ILayer>();

        public IDocumentInfo DocumentInfo { get; set; }

        public ISerializeSpecific SerializeSpecific { get; set; }

        public IImageStorage ImageStorage { get; private set; }

        public IFlipRotateImageService FlipRotateImageService { get; set; }

        public ICacheManager CacheManager { get; set; }

        public string Name { get; set; }

        public bool IsDocumentCleaned { get; private set; } = false;

        #region ILayerStorage

        public ILayer CurrentLayer { get; set; }

        public ILayout CurrentLayout { get; set; }

        #endregion

        public Common.Core.Interfaces.Filters.IFilterDTO CurrentFilter { get; set; }

        /// <summary>
        /// Set by the load routine before rendering is prepared, so it already holds the new image
        /// even if a later cancellation check throws.
        /// </summary>
        public IMiplImage Original { get; private set; } 

        #endregion//IImageDocument

        #region Members

        private readonly object _syncRoot = new object();

        /// <summary>
        /// Only the first constructor creates this source. The second leaves it null and stores an
        /// external token in the next field, and the CancellationToken property chooses between the
        /// two.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource;
        private readonly CancellationToken _externalCancellationToken;
        private readonly IPluginManager _pluginManager;

        /// <summary>
        /// Volatile, so a flag written on one thread is visible to a CleanDocument call on another
        /// without taking a lock.
        /// </summary>
        private volatile bool _disposed = false;

        #endregion

        #region Constructors

        /// <summary>
        /// A null imageStorage throws here; the guid and plugin manager are stored as given.
        /// </summary>
        public LuminarImageDocument(string guid, IImageStorage imageStorage, IPluginManager pluginManager)
        {
            Guid = guid;
            _pluginManager = pluginManager;
            ImageStorage = imageStorage.OrThrowIfNull(nameof(imageStorage));
            _cancellationTokenSource = new CancellationTokenSource();
            NumberGeneratorService = new NumberGeneratorService();
            Init();
        }

        public LuminarImageDocument(string guid, IImageStorage imageStorage, IPluginManager pluginManager, CancellationToken cancellationToken)
        {
            Guid = guid;
            _pluginManager = pluginManager;
            ImageStorage = imageStorage.OrThrowIfNull(nameof(imageStorage));
            NumberGeneratorService = new NumberGeneratorService();
            _externalCancellationToken = cancellationToken;

            Init();
        }

        #endregion

        #region Internal Methods

        #region Public methods

        #region Document feeling

        public Task LoadImageAsync(
            IRenderManager renderManager,
            CancellationToken cancellationToken,
            IMiplImage image,
            ImageInfo imageInfo,
            FileInfo documentInfo)
            => LoadImageAsync(renderManager, cancellationToken, image, imageInfo, documentInfo, true);

        public Task LoadImageFromDocumentAsync(
            IRenderManager renderManager,
            CancellationToken cancellationToken,
            IMiplImage image,
            ImageInfo imageInfo,
            FileInfo documentInfo)
            => LoadImageAsync(renderManager, cancellationToken, image, imageInfo, documentInfo, false);

        /// <summary>
        /// Order matters here: the render is cleared before the storage receives the new info and
        /// load state, and SetupRender then reads that storage together with
        /// FlipRotateImageService. If a cancellation check throws after Original is set, ImagePath
        /// and Name keep their previous values.
        /// </summary>
        private Task LoadImageAsync(
            IRenderManager renderManager,
            CancellationToken cancellationToken,
            IMiplImage image,
            ImageInfo imageInfo,
            FileInfo documentInfo, bool isNewDocument)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // A null image, image info or document file info fails before any state changes.
            image.VerifyNotNull(nameof(image));
            imageInfo.VerifyNotNull(nameof(imageInfo));
            documentInfo.VerifyNotNull(nameof(documentInfo));
            
            Original = image;

            renderManager.ClearRender();
            cancellationToken.ThrowIfCancellationRequested();
            ImageStorage.SetImageInfo(imageInfo);
            // The image's load state is cast directly to ImageLoadState, so its numeric value is
            // taken as it is.
            ImageStorage.ImageState.SetImageLoadState((ImageLoadState)image.GetLoadState());

            cancellationToken.ThrowIfCancellationRequested();
            renderManager.SetupRender(ImageStorage, FlipRotateImageService, cancellationToken);

            cancellationToken.ThrowIfCancellationRequested();
            var originalPath = imageInfo.FileInfo?.FullName;

            if (isNewDocument)
            {
                cancellationToken.ThrowIfCancellationRequested();
            }

            cancellationToken.ThrowIfCancellationRequested();

            var documentName = _pluginManager.IsPluginMode
                ? _pluginManager.OriginalImageName
                : documentInfo.Name;

            cancellationToken.ThrowIfCancellationRequested();

            cancellationToken.ThrowIfCancellationRequested();

            // The path comes from the image info and is null when that info has no FileInfo. Name
            // comes from the document file info, so the two can differ.
            ImagePath = imageInfo.FileInfo?.FullName;
            Name = documentInfo.Name;

            // All the work above runs synchronously on the caller's thread, and the returned task
            // is already complete.
            return Task.CompletedTask;
        }

        #endregion

        #region Save document

        /// <summary>
        /// Init document structure
        /// </summary>
        private void Init()
        {
        }

        /// <summary>
        /// Get unsaved changes present
        /// </summary>
        /// <returns></returns>
        public bool GetUnsavedChangesPresent()
        {
            // Always reports that there are no unsaved changes.
            return false;
        }

        /// <summary>
        /// Set save check point
        /// </summary>
        public void SetSaveCheckPoint()
        {
        }

        public void PrepareDocumentClean()
        {
        }

        private void StartCleanDocument()
        {
            lock (_syncRoot)
            {
                if (_disposed)
                    return;
            }
        }

        /// <summary>
        /// This method was created to clean up document resources
        /// </summary>
        public void CleanDocument()
        {
            // A call made after cleanup has finished returns here and does nothing.
            if (_disposed)
                return;

            _disposed = true;
            IsDocumentCleaned = true;
            // Subscribers receive this document; the null-conditional call skips the event when
            // nothing is attached.
            DocumentCleaned?.Invoke(this);
        }

        #endregion

        #endregion

        #endregion

        #region ISavableDocument

        /// <summary>
        /// CancellationToken for long-time background actions in this document
        /// </summary>
        public CancellationToken CancellationToken
        {
            // With the first constructor this is the internal source's token; with the second,
            // whose source is null, it is the token that was passed in.
            get
            {
                if (_cancellationTokenSource != null)
                    return _cancellationTokenSource.Token;
                else
                    return _externalCancellationToken;
            }
        }

        #endregion
    }
}
