/*
 * Keeps one current image composer for the selected DAM image. It builds the composer through the
 * composer factory, wires in the render manager and history services, subscribes to its events and
 * re-raises them as its own, sending several through the dispatcher. On a selection change or a
 * forced reload, the old composer is unsubscribed and cleared at once, then waited on, saved and
 * disposed on a background task. Export composers for gallery images are built apart and never
 * become current. Cancellation is checked at several points during creation, and a load that is
 * cancelled or fails to initialise is torn down and yields null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Models.History;
using Common.Infrastructure;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics.Loggers;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Factories;
using Common.ImageProcessing.Primitives;
using Common.Native.Models;
using Common.PresetsList.Models.Interfaces;
using Common.Settings;
using Prism.Events;
using FenteNo.DAM.Core.Events;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Storages;
using TalleLin.Core.Effects;
using TalleLin.Core.Filters.Factories;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.Core.Templates.Models;

namespace TalleLin.Core.ImageProcessing
{
    /// <summary>
    /// Serves both as the creator and as the storage that other classes read CurrentImageComposer
    /// from, for example the preset preview creator.
    /// </summary>
    public class ImageComposerCreator : IImageComposerCreator, IImageComposerStorage
    {
        private readonly IComposerFactory _composerFactory;
        private readonly IRenderManager _renderManager;
        private readonly IImageOperationManager _historyService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IStateManager _stateManager;
        private readonly DAMStorage _damStorage;
        private readonly IDispatcher _dispatcher;
        private readonly IPathsProvider _pathsProvider;
        private readonly IHistoryNavigator _historyNavigator;
        private readonly ILocalOperationManager _localOperationManager;
        private readonly IProcessingStatusReporter _processingStatusReporter;
        private readonly ActiveEditsCollection _activeEditsCollection;
        private readonly ILocalHistoriesManager _localHistoriesManager;
        private readonly IPluginManager _pluginManager;
        /// <summary>
        /// The model the current composer was built for. It is compared by reference to decide
        /// whether a rebuild is needed, and its Guid filters render events so frames tagged with
        /// another image are dropped.
        /// </summary>
        private IDAMImageModel _imageModel;

        public event Action<ICommonImageInfo> LowImageDataChanged;
        public event Action<IImageHistogram> HistogramChanged;
        public event Action<RenderImageArgs> ImageDataChanged;
        public event Action<RenderImageArgs> ImageZoomDataChanged;
        public event Action<CreatedImageState> StateChanged;
        public event Action<IReadOnlyCollection<Person>> PersonsListUpdated;
        public event Action<IImageComposer> ComposerChanged;
        public event Action ComposerLoading;
        public event Action DetectionChanged;
        public event Action ImageDetectionChecked;
        public event Action<IImageComposer> ComposerCleaning;
        public event Action<string> ComposerCleaned;
        public event Action LayerReseted;
        public event Action<CurrentLayerChangedEventArgs> CurrentLayerChanged;
        public event Action<string> LayerDisabled;
        public event Action<string> LayerEnabled;
        public event Action<PresetInfo> PresetCreated;
        public event Action StateRestored;
        public event Action PresetRendered;
        public event Action<string> EditResurrect;
        public event Action<string> EditRemoved;
        public event Action CropChanged;

        public IImageComposer CurrentImageComposer { get; private set; }

        /// <summary>
        /// Empty string rather than null when no composer exists.
        /// </summary>
        public string CurrentImageDocumentGuid => CurrentImageComposer?.ImageGuid ?? string.Empty;

        public ImageComposerCreator(IComposerFactory composerFactory, IRenderManager renderManager,
            IImageOperationManager historyService, IEventAggregator eventAggregator, IDispatcher dispatcher,
            IStateManager stateManager, DAMStorage damStorage, IPathsProvider pathsProvider, IHistoryNavigator historyNavigator,
            ILocalOperationManager localOperationManager, ILocalHistoriesManager localHistoriesManager, IProcessingStatusReporter processingStatusReporter,
            ActiveEditsCollection activeEditsCollection, IPluginManager pluginManager)
        {
            _dispatcher = dispatcher;
            _composerFactory = composerFactory;
            _renderManager = renderManager;
            _historyService = historyService;
            _eventAggregator = eventAggregator;
            _stateManager = stateManager;
            _damStorage = damStorage;
            _pathsProvider = pathsProvider;
            _historyNavigator = historyNavigator;
            _localOperationManager = localOperationManager;
            _processingStatusReporter = processingStatusReporter;
            _activeEditsCollection = activeEditsCollection;
            _localHistoriesManager = localHistoriesManager;
            _pluginManager = pluginManager;
        }

        #region Public interface

        /// <summary>
        /// Returns the existing composer unchanged when imageModel is not the selected model, so
        /// only the selection gets a composer. A rebuild happens when forced, when no composer
        /// exists, or when the model differs from the loaded one; otherwise the current composer is
        /// kept and ComposerChanged is raised again. The result is null when creation is cancelled
        /// or initialisation fails.
        /// </summary>
        public IImageComposer CreateImageComposer(IDAMImageModel imageModel, CancellationToken cancelToken,
            bool isForce)
        {
            IImageComposer newComposer = CurrentImageComposer;
            if (imageModel != _damStorage.SelectedModel)
                return newComposer;

            if (isForce || CurrentImageComposer == null || _imageModel != imageModel)
            {
                // Runs before _imageModel is replaced, so it works on the outgoing model: when
                // forced and a composer exists, it updates that composer's saved state and
                // reinitialises the render at the previous image's size.
                PrepareComposerToReinit(_imageModel, isForce);
                _imageModel = imageModel;
                // The old composer is unsubscribed now; its saving and disposal continue in the
                // background.
                CleanCurrentComposer();
                // The layers list shows the new image's placeholders while it loads.
                _renderManager?.StartImageLoading(imageModel.Guid, imageModel.GetImagePath());
                StateSettings state = _stateManager.GetCurrentImageStateSettings();
                newComposer = CreateImageComposer(imageModel, state, cancelToken);
            }
            else
            {
                RaiseComposerChanged();
            }

            return newComposer;
        }

        /// <summary>
        /// Builds a standalone composer for export. It gets no render manager, history service or
        /// history navigator, is not subscribed and never becomes current, so the caller owns it.
        /// Loading starts with this image's own state settings and passes true as the third
        /// StartLoadImage argument, where the main path passes false.
        /// </summary>
        public IImageComposer CreateComposerForGalleryImage(IDAMImageModel imageModel)
        {
            StateSettings state = _stateManager.GetImageStateSettings(imageModel);
            // Falls back to the default color profile when the monitor reports none.
            string monitorProfile = MonitorInfo.ColorProfile ?? MonitorInfo.DefaultColorProfile;
            var composerForExport = _composerFactory.CreateComposerOnlyForExport(imageModel.GetImagePath(),
                _pathsProvider.GetTemplatesCollectionsFolderPath(),
                monitorProfile,
                _activeEditsCollection.GetActiveToolDescriptions(),
                _activeEditsCollection.GetAdjustmentLayerToolsDescriptions(),
                _activeEditsCollection.GetPeopleLayersTools(), imageModel.Guid);
            var imageComposer = new ImageComposer(composerForExport,
                null, imageModel, null, null, _eventAggregator, _stateManager, _localHistoriesManager, _processingStatusReporter);

            imageComposer.StartLoadImage(state, null, true);
            return imageComposer;
        }

        public bool IsImageLoaded(IDAMImageModel imageModel)
        {
            // Reference comparison: another model object for the same image counts as not loaded.
            return CurrentImageComposer != null && _imageModel == imageModel;
        }

        public bool IsCurrentImageLoaded()
        {
            return IsImageLoaded(_damStorage.SelectedModel);
        }

        /// <summary>
        /// Detaches the current composer and hands it back for disposal. CurrentImageComposer is
        /// nulled first, so ComposerCleaning handlers and any late events already see no current
        /// composer, and the handlers that check it drop those events. Every handler added in
        /// SubscribeComposer is removed here; the two lists must stay in step, or the old composer
        /// keeps calling into this object. History and local operations are cleared even when there
        /// was no composer.
        /// </summary>
        private IImageComposer UnsubscribeCurrentComposer()
        {
            IImageComposer oldComposer = CurrentImageComposer;
            CurrentImageComposer = null;
            if (oldComposer != null)
            {
                ComposerCleaning?.Invoke(oldComposer);

                _processingStatusReporter.Reset();

                oldComposer.CleanComposer();
                oldComposer.DetectionChanged -= RaiseDetectionChanged;
                oldComposer.ImageDetectionChecked -= RaiseImageDetectionChecked;
                oldComposer.LowImageDataChanged -= RaiseLowImageDataChanged;
                oldComposer.ImageDataChanged -= RaiseImageDataChanged;
                oldComposer.HistogramChanged -= RaiseHistogramChanged;
                oldComposer.LayerReseted -= OnLayerReseted;
                oldComposer.CurrentLayerChanged -= OnCurrentLayerChanged;
                oldComposer.LayerEnabled -= OnLayerEnabled;
                oldComposer.LayerDisabled -= OnLayerDisabled;
                oldComposer.PresetCreated -= OnPresetCreated;
                oldComposer.StateRestored -= OnStateRestored;
                oldComposer.PresetApplyingStatusChanged -= OnPresetApplyingStatusChanged;
                oldComposer.EditRemoved -= OnEditRemoved;
                oldComposer.EditResurrect -= OnEditResurrect;
                oldComposer.StateChanged -= OnStateChanged;
                oldComposer.PersonsListUpdated -= OnPersonsListUpdated;
                oldComposer.CropChanged -= OnCropChanged;
                oldComposer.ComposerReinit -= OnComposerReinit;
            }

            _historyService.Clear();
            _localOperationManager.Clear();

            return oldComposer;
        }

        /// <summary>
        /// Any exception from the factory is swallowed and reported as a null preview.
        /// </summary>
        public ICommonImageInfo GetPreview(string filePath, bool isImageLoaded, StateSettings stateSettings,
                                           IntSize size, string colorProfileFile)
        {
            try
            {
                return _composerFactory.CreatePreview(filePath, isImageLoaded, stateSettings, size, colorProfileFile);
            }
            catch
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Only forgets the loaded model. The composer stays current, but IsImageLoaded turns false
        /// and the next CreateImageComposer call for the selection rebuilds.
        /// </summary>
        public void CancelCurrentComposer()
        {
            _imageModel = null;
        }

        /// <summary>
        /// The synchronous part runs now. Disposal is started on the thread pool and not awaited,
        /// so the caller goes on while the old composer finishes initialising and saves its state.
        /// </summary>
        private void CleanCurrentComposer()
        {
            IImageComposer oldComposer = UnsubscribeCurrentComposer();
            Task.Run(async () => await DisposeComposerAsync(oldComposer)).DontAwait();
        }

        /// <summary>
        /// Awaitable variant: the caller resumes only after the old composer has been saved and
        /// disposed.
        /// </summary>
        public async Task CancelCurrentComposerAsync()
        {
            IImageComposer oldComposer = UnsubscribeCurrentComposer();
            await Task.Run(async () => await DisposeComposerAsync(oldComposer));
        }

        /// <summary>
        /// Order matters here. It waits for initialisation to complete before saving the last
        /// state, stops the render, then disposes the preset preview generator before shutting down
        /// and disposing the composer. ComposerCleaned reports the composer's MiplImageId at the
        /// end.
        /// </summary>
        private async Task DisposeComposerAsync(IImageComposer imageComposer)
        {
            if (imageComposer != null)
            {
                await imageComposer.WaitInitCompleteAsync();
                await imageComposer.SaveLastStateAsync();
                // Cancels the render if low-resolution data has arrived, otherwise force-shuts the
                // composer down.
                CancelRenderComposer(imageComposer);
                await Task.Yield();

                if (imageComposer.PresetPreviewGenerator != null)
                {
                    // The generator is detached from the composer before its disposal is awaited.
                    // That disposal waits for preview generations still counted as running, up to
                    // its time limit.
                    var presetPreviewGenerator = imageComposer.PresetPreviewGenerator;
                    imageComposer.PresetPreviewGenerator = null;
                    await presetPreviewGenerator.DisposeComposerAsync();
                }

                imageComposer.ShutDown();
                imageComposer.Dispose();
                ComposerCleaned?.Invoke(imageComposer.MiplImageId);
            }
        }

        /// <summary>
        /// Checks cancellation at three points. Before anything is built it returns null with no
        /// side effects. After the factory call, the raw composer is force-shut-down and disposed
        /// in the background. After initialisation, the wrapped composer is torn down.
        /// ComposerLoading is raised before the factory runs.
        /// </summary>
        private IImageComposer CreateImageComposer(IDAMImageModel imageModel, StateSettings stateSettings,
                                                   CancellationToken cancelToken)
        {
            if (cancelToken.IsCancellationRequested)
                return null;

            RaiseComposerLoading();

            string monitorProfile = MonitorInfo.ColorProfile ?? MonitorInfo.DefaultColorProfile;
            // With IsPluginMode true and IsBatchPluginMode false, the factory gets string.Empty;
            // any other combination passes imageModel.Guid.
            string imageModelGuid = _pluginManager.IsPluginMode && !_pluginManager.IsBatchPluginMode ? string.Empty : imageModel.Guid;
            var composer = _composerFactory.CreateComposer(imageModel.GetImagePath(),
                                                           _pathsProvider.GetTemplatesCollectionsFolderPath(),
                                                           monitorProfile,
                                                           _activeEditsCollection.GetActiveToolDescriptions(),
                                                           _activeEditsCollection.GetAdjustmentLayerToolsDescriptions(),
                                                           _activeEditsCollection.GetPeopleLayersTools(),
                                                           imageModelGuid);
            if (cancelToken.IsCancellationRequested)
            {
                Task.Run(() =>
                         {
                             composer.ForceShutDown();
                             composer.Dispose();
                         }).DontAwait();
                return null;
            }

            // The view takes the image first (its file and size), then the render is set up with it,
            // so that the composer finds the view's state.
            IImageStorage view = _renderManager.ImageStorage;
            // Both ImageSize and CurrentImageSize start as the model's current size.
            view.SetImageInfo(new ImageInfo(new FileInfo(imageModel.GetImagePath())) { ImageSize = imageModel.GetCurrentSize(), CurrentImageSize = imageModel.GetCurrentSize() });
            _renderManager.SetupRender(view, null, cancelToken);
            var imageComposer = new ImageComposer(composer, _renderManager, imageModel, _historyService,
                _historyNavigator, _eventAggregator, _stateManager, _localHistoriesManager, _processingStatusReporter);

            // The composer is published and subscribed before StartLoadImage, so events raised
            // during loading are already forwarded. This step is skipped when the token is
            // cancelled, which leaves the composer unpublished.
            SetCurrentComposer(imageComposer, cancelToken);
            imageComposer.StartLoadImage(stateSettings, null, false);
            InitCurrentComposer(imageComposer);

            // If initialisation failed or the token was cancelled, a published composer goes
            // through CleanCurrentComposer. An unpublished one was never subscribed, so it is
            // cleaned directly and disposed in the background. Either way null is returned.
            if (!imageComposer.IsComposerInit || cancelToken.IsCancellationRequested)
            {
                if (CurrentImageComposer == imageComposer)
                {
                    CleanCurrentComposer();
                }
                else
                {
                    IImageComposer unpublishedComposer = imageComposer;
                    unpublishedComposer.CleanComposer();
                    Task.Run(async () => await DisposeComposerAsync(unpublishedComposer)).DontAwait();
                }
                imageComposer = null;
            }

            return imageComposer;
        }

        /// <summary>
        /// History and local operations are cleared before subscribing, so the new composer starts
        /// with both empty.
        /// </summary>
        private void SetCurrentComposer(ImageComposer composer, CancellationToken cancelToken)
        {
            if (composer != null && !cancelToken.IsCancellationRequested)
            {
                CurrentImageComposer = composer;
                _historyService.Clear();
                _localOperationManager.Clear();
                SubscribeComposer(CurrentImageComposer);
            }
        }

        private void PrepareComposerToReinit(IDAMImageModel imageModel, bool isReinit)
        {
            // Does nothing unless isReinit is true, a composer is loaded for this model and the
            // model is not null.
            if (IsImageLoaded(imageModel) && imageModel != null && isReinit)
            {
                CurrentImageComposer?.UpdateSavedImageState();

                _renderManager.InitRender(imageModel.GetCurrentSize());
            }
        }


        private void InitCurrentComposer(ImageComposer composer)
        {
            if (composer != null)
            {
                // ComposerChanged is raised only after InitComposer returns, so listeners receive
                // an initialised composer.
                composer.InitComposer();
                RaiseComposerChanged();
            }
        }

        /// <summary>
        /// The detection, image data and histogram handlers forward through the dispatcher; the
        /// other handlers raise their events directly on the calling thread.
        /// </summary>
        private void SubscribeComposer(IImageComposer newComposer)
        {
            if (newComposer != null)
            {
                newComposer.DetectionChanged += RaiseDetectionChanged;
                newComposer.ImageDetectionChecked += RaiseImageDetectionChecked;
                newComposer.ImageDataChanged += RaiseImageDataChanged;
                newComposer.LowImageDataChanged += RaiseLowImageDataChanged;
                newComposer.HistogramChanged += RaiseHistogramChanged;
                newComposer.LayerReseted += OnLayerReseted;
                newComposer.CurrentLayerChanged += OnCurrentLayerChanged;
                newComposer.LayerEnabled += OnLayerEnabled;
                newComposer.LayerDisabled += OnLayerDisabled;
                newComposer.PresetCreated += OnPresetCreated;
                newComposer.StateRestored += OnStateRestored;
                newComposer.PresetApplyingStatusChanged += OnPresetApplyingStatusChanged;
                newComposer.EditRemoved += OnEditRemoved;
                newComposer.EditResurrect += OnEditResurrect;
                newComposer.StateChanged += OnStateChanged;
                newComposer.PersonsListUpdated += OnPersonsListUpdated;
                newComposer.CropChanged += OnCropChanged;
                newComposer.ComposerReinit += OnComposerReinit;
            }
        }

        private void OnStateRestored()
        {
            StateRestored?.Invoke();
        }

        /// <summary>
        /// Only the Finished status is acted on: it raises PresetRendered and tells the render
        /// manager rendering is done. Other statuses are ignored.
        /// </summary>
        private void OnPresetApplyingStatusChanged(ProcessingStatusEnum status)
        {
            if (status == ProcessingStatusEnum.Finished)
            {
                PresetRendered?.Invoke();
                _renderManager.RenderFinished();
            }
        }

        /// <summary>
        /// After forwarding the reset, the current composer dumps its state, if one exists.
        /// </summary>
        private void OnLayerReseted()
        {
            LayerReseted?.Invoke();
            CurrentImageComposer?.DumpState();
        }

        private void OnLayerDisabled(string layerId)
        {
            LayerDisabled?.Invoke(layerId);
        }

        private void OnLayerEnabled(string layerId)
        {
            LayerEnabled?.Invoke(layerId);
        }

        private void OnCurrentLayerChanged(CurrentLayerChangedEventArgs e)
        {
            CurrentLayerChanged?.Invoke(e);
        }

        private void RaiseComposerLoading()
        {
            ComposerLoading?.Invoke();
        }

        private void OnPresetCreated(PresetInfo info)
        {
            PresetCreated?.Invoke(info);
        }

        private void RaiseLowImageDataChanged(RenderImageArgs args)
        {
            if (args.ImageModelGuid == _imageModel?.Guid)
            {
                _dispatcher.Invoke(() =>
                {
                    ImageDataChanged?.Invoke(args);
                });
            }
            
        }

        /// <summary>
        /// Dispatched without checking for a current composer, unlike the detection handlers below.
        /// </summary>
        private void RaiseHistogramChanged(IImageHistogram imageHistogram)
        {
            _dispatcher.Invoke(() =>
            {
                HistogramChanged?.Invoke(imageHistogram);
            });
        }

        private void OnEditRemoved(string editId)
        {
            EditRemoved?.Invoke(editId);
        }

        private void OnEditResurrect(string editId)
        {
            EditResurrect?.Invoke(editId);
        }

        private void OnStateChanged(CreatedImageState state)
        {
            StateChanged?.Invoke(state);
        }

        private void OnPersonsListUpdated(IReadOnlyCollection<Person> persons)
        {
            PersonsListUpdated?.Invoke(persons);
        }

        private void OnCropChanged()
        {
            CropChanged?.Invoke();
        }

        /// <summary>
        /// Forwarded as ImageZoomDataChanged only when a composer is current, the frame's model
        /// Guid matches the loaded model, and its render rect is visible in the current composer.
        /// Anything else is dropped.
        /// </summary>
        private void RaiseImageDataChanged(RenderImageArgs args)
        {
            if (CurrentImageComposer != null)
                if (args.ImageModelGuid == _imageModel?.Guid &&
                    CurrentImageComposer.IsRenderVisibleRect(args.MiplImage.GetRenderRect()))
                {
                    _dispatcher.Invoke(() =>
                    {
                        ImageZoomDataChanged?.Invoke(args);
                    });
                }
        }

        /// <summary>
        /// Dropped when no composer is current, for example after UnsubscribeCurrentComposer has
        /// nulled it.
        /// </summary>
        private void RaiseDetectionChanged()
        {
            if (CurrentImageComposer != null)
                _dispatcher.Invoke(() =>
                {
                    DetectionChanged?.Invoke();
                });
        }

        private void RaiseImageDetectionChecked()
        {
            if (CurrentImageComposer != null)
                _dispatcher.Invoke(() =>
                {
                    ImageDetectionChecked?.Invoke();
                });
        }

        /// <summary>
        /// A composer reinitialisation is announced to listeners as ComposerChanged with the
        /// current composer.
        /// </summary>
        private void OnComposerReinit()
        {
            RaiseComposerChanged();
        }
        private void RaiseComposerChanged()
        {
            // Nothing is raised while no composer is current.
            if (CurrentImageComposer != null)
                ComposerChanged?.Invoke(CurrentImageComposer);
        }

        /// <summary>
        /// Once the low-resolution image has been received, the render is cancelled; before that,
        /// the composer is force-shut-down instead. A null composer is ignored.
        /// </summary>
        private void CancelRenderComposer(IImageComposer composer)
        {
            if (composer != null)
            {
                if (composer.IsLowResReceived)
                    composer.CancelRender();
                else
                    composer.ForceShutDown();
            }
        }
    }
}
