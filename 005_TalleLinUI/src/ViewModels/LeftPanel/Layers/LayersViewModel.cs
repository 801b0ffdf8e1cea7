/*
 * Maintains the layers panel: an observable list of LayerViewModel built from the current
 * composer's layers in reverse order, a selected layer kept in step with the composer's current
 * layer, and the state of three AI mask buttons. Every read from the composer is gated on
 * CurrentImageGuid, so a composer belonging to another image leaves the list untouched. Loading an
 * image first shows a lone base-layer placeholder while its preview is produced off the calling
 * thread. The list is rebuilt once the matching composer arrives, and again on layer add, remove,
 * rename, move or state restore. Mask buttons stay disabled and loading until the storage reports
 * a detection check while masking is visible.
 */
using Common.Core;
using Common.Core.Images.Bitmap;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Interfaces.Instruments;
using Common.Core.Models.History;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Events.LayersEvents;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Loggers;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.UI.Extensions;
using Common.Web.Helpers;
using Prism.Commands;
using Prism.Events;
using TalleLin.Core.Layers;
using TalleLin.UI.Events.ArrangePanel;
using TalleLin.UI.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace TalleLin.UI.ViewModels.LeftPanel.Layers
{
    public class LayersViewModel : ObservableItem
    {
        private readonly LayersModel _layersModel;
        private readonly IDispatcher _dispatcher;
        private readonly IRenderManager _renderManager;
        private readonly IInstrumentCollapser _instrumentCollapser;
        private readonly IMaskNavigator _maskNavigator;
        private readonly IPreviewLoader _previewLoader;
        private readonly ILayerManipulator _layerCreator;
        private readonly IEventAggregator _eventAggregator;
        private readonly IImageComposerStorage _composerStorage;
        private readonly IImageOperationManager _historyService;
        private readonly IPerformanceLogger _logger;
        private LayerViewModel _currentLayer;
        /// <summary>
        /// Size requested from the preview loader for the base layer thumbnail.
        /// </summary>
        private readonly IntSize _previewSize = new IntSize(100, 100);
        private ObservableCollection<LayerViewModel> _layers;
        private BitmapSource _baseLayerPreview;
        private DelegateCommand<ItemMoveParameters> _orderChangedCommand;
        private DelegateCommand _addBackgroundLayerCommand;
        private DelegateCommand _addForegroundLayerCommand;
        private DelegateCommand _addSkyLayerCommand;
        private bool _isMaskBackgroundEnabled;
        private bool _isMaskBackgroundLoading;
        private bool _isMaskSkyEnabled;
        private bool _isMaskSkyLoading;
        private bool _isMaskPersonEnabled;
        private bool _isMaskPersonLoading;

        public bool IsExpandedByDefault { get; set; }

        /// <summary>
        /// Guid of the image whose load started most recently. GetLayers and GetCurrentLayerId
        /// return nothing for a composer with a different guid, which is how stale composers are
        /// ignored.
        /// </summary>
        public string CurrentImageGuid { get; private set; }

        public bool IsMaskBackgroundEnabled
        {
            get => _isMaskBackgroundEnabled;
            set => SetProperty(ref _isMaskBackgroundEnabled, value);
        }

        public bool IsMaskBackgroundLoading
        {
            get => _isMaskBackgroundLoading;
            set => SetProperty(ref _isMaskBackgroundLoading, value);
        }

        public bool IsMaskSkyEnabled
        {
            get => _isMaskSkyEnabled;
            set => SetProperty(ref _isMaskSkyEnabled, value);
        }

        public bool IsMaskSkyLoading
        {
            get => _isMaskSkyLoading;
            set => SetProperty(ref _isMaskSkyLoading, value);
        }

        public bool IsMaskPersonEnabled
        {
            get => _isMaskPersonEnabled;
            set => SetProperty(ref _isMaskPersonEnabled, value);
        }

        public bool IsMaskPersonLoading
        {
            get => _isMaskPersonLoading;
            set => SetProperty(ref _isMaskPersonLoading, value);
        }

        public ObservableCollection<LayerViewModel> Layers
        {
            get => _layers;
            set => SetProperty(ref _layers, value);
        }

        public bool IsMaskingVisible { get; private set; }

        public LayerViewModel CurrentLayer
        {
            get => _currentLayer;
            // OnCurrentLayerChanged runs even when SetProperty saw no change. It only pushes the
            // selection to the layer when the composer's current id differs, which stops the loop
            // in which a composer change sets this property and the setter then sets the composer
            // again.
            set
            {
                SetProperty(ref _currentLayer, value);
                OnCurrentLayerChanged(value);
            }
        }

        public ICommand AddBackgroundLayerCommand => _addBackgroundLayerCommand ?? (_addBackgroundLayerCommand =
                                                     new DelegateCommand(AddBackgroundLayerCommandExecute));

        public ICommand AddForegroundLayerCommand => _addForegroundLayerCommand ?? (_addForegroundLayerCommand =
                                                         new DelegateCommand(AddForegroundLayerCommandExecute));

        public ICommand AddSkyLayerCommand => _addSkyLayerCommand ?? (_addSkyLayerCommand =
                                                         new DelegateCommand(AddSkyLayerCommandExecute));

        public DelegateCommand<ItemMoveParameters> OrderChangedCommand => _orderChangedCommand ?? (_orderChangedCommand =
            new DelegateCommand<ItemMoveParameters>(OrderChangedCommandExecute));

        public LayersViewModel(LayersModel layersModel,
            IDispatcher dispatcher,
            IPreviewLoader previewLoader,
            ILayerManipulator layerCreator,
            IEventAggregator eventAggregator,
            IImageOperationManager historyService,
            IImageComposerStorage composerStorage,
            IInstrumentCollapser instrumentCollapser,
            IRenderManager renderManager,
            IMaskNavigator maskNavigator)
        {
            _layersModel = layersModel;
            _dispatcher = dispatcher;
            _previewLoader = previewLoader;
            _layerCreator = layerCreator;
            _eventAggregator = eventAggregator;
            _historyService = historyService;
            _composerStorage = composerStorage;
            _renderManager = renderManager;
            _instrumentCollapser = instrumentCollapser;
            _maskNavigator = maskNavigator;
            _logger = LoggersFactory.CreatePerformanceLogger();

            _renderManager.StartLoadingImage += OnStartLoadingImage;
            _composerStorage.ComposerChanged += OnComposerChanged;
            _composerStorage.StateRestored += OnStateRestored;
            _composerStorage.CurrentLayerChanged += OnComposerCurrentLayerChanged;
            // Enable and disable both go to the same handler, which refreshes the enabled state of
            // the matching row.
            _composerStorage.LayerDisabled += UpdateLayerEnabled;
            _composerStorage.LayerEnabled += UpdateLayerEnabled;
            _composerStorage.DetectionChanged += OnDetectionChanged;
            _composerStorage.ImageDetectionChecked += OnImageDetectionChecked;
            _eventAggregator.GetEvent<LayerRemoved>().Subscribe(UpdateLayersList);
            eventAggregator.GetEvent<LayerAdded>().Subscribe(UpdateLayersList);
            eventAggregator.GetEvent<LayerMoved>().Subscribe(OnLayerMoved);
            eventAggregator.GetEvent<LayerRenamed>().Subscribe(UpdateLayersList);
            eventAggregator.GetEvent<MaskingVisibilityChanged>().Subscribe(OnMaskingVisibilityChanged);
        }

        private void OnComposerCurrentLayerChanged(CurrentLayerChangedEventArgs e)
        {
            if (CurrentLayer?.Id != e.CurrentLayer?.Id)
            {
                SelectComposerCurrentLayer();
            }
        }

        private void OnStateRestored()
        {
            ResetLayers();
        }

        private void OnStartLoadingImage(string imageGuid, string imageFilePath)
        {
            CurrentImageGuid = imageGuid;
            // Clearing the cached preview before CreateOnlyBaseLayer makes it start a fresh
            // thumbnail for the new file instead of reusing the previous image's thumbnail.
            _baseLayerPreview = null;
            DisableMaskButtons();
            CreateOnlyBaseLayer(imageFilePath, imageGuid);
        }

        private void OnComposerChanged(IImageComposer imageComposer)
        {
            // Only a composer for the image being loaded triggers a rebuild, and the rebuild is
            // queued through the dispatcher rather than run inline.
            if (imageComposer != null && CurrentImageGuid == imageComposer?.ImageGuid &&
                _composerStorage?.CurrentImageComposer != null)
            {
                _dispatcher.BeginInvoke(ResetLayers);
            }
        }

        private void DisableMaskButtons()
        {
            // The buttons become disabled and enter the loading state together; only
            // SetMaskButtonsEnabled clears the loading flags.
            IsMaskBackgroundEnabled = false;
            IsMaskPersonEnabled = false;
            IsMaskSkyEnabled = false;

            IsMaskBackgroundLoading = true;
            IsMaskPersonLoading = true;
            IsMaskSkyLoading = true;
        }

        private void SelectComposerCurrentLayer()
        {
            var layerId = GetCurrentLayerId();
            // An empty id (composer for another image) and a null id (no current layer) both clear
            // the selection; an id not found in Layers also yields null through FirstOrDefault.
            if (!string.IsNullOrEmpty(layerId))
            {
                CurrentLayer = Layers?.FirstOrDefault(x => x.Id == layerId);
                return;
            }
            CurrentLayer = null;
        }

        private void MoveAdjustmentLayers(int sourceIdx, int destinationIdx)
        {
            _layersModel.MoveAdjustmentLayers(sourceIdx, destinationIdx);
        }

        private void OrderChangedCommandExecute(ItemMoveParameters parameters)
        {
            // The view holds the composer's layers in reverse order, so indices are mirrored: with
            // 4 layers, dragging from row 0 to row 2 moves model index 3 to model index 1.
            var reverseSourceIdx = GetReversedIndex(parameters.FromIndex);
            var reverseDestIdx = GetReversedIndex(parameters.ToIndex);
            // Out-of-range moves and moves onto the same index are dropped. The list is not
            // reordered here; OnLayerMoved rebuilds it when a LayerMoved event shows that the
            // order differs.
            if (IsIndexValid(reverseSourceIdx) && IsIndexValid(reverseDestIdx) && reverseSourceIdx != reverseDestIdx)
            {
                MoveAdjustmentLayers(reverseSourceIdx, reverseDestIdx);
            }
        }

        private void OnCurrentLayerChanged(LayerViewModel layer)
        {
            if (layer != null && GetCurrentLayerId() != layer.Id)
            {
                layer?.SetCurrentLayer();
            }
        }

        private void OnDetectionChanged()
        {
            RaiseCheckImageDetection();
        }

        private void OnImageDetectionChecked()
        {
            SetMaskButtonsEnabled();
        }

        private void SetMaskButtonsEnabled()
        {
            var composer = _composerStorage.CurrentImageComposer;
            // Nothing changes while masking is hidden or no composer exists, so the buttons keep
            // the loading state set by DisableMaskButtons. The background and person buttons both
            // follow HasPersons, and the sky button follows HasSky.
            if (IsMaskingVisible && composer != null)
            {
                IsMaskBackgroundLoading = false;
                IsMaskPersonLoading = false;
                IsMaskSkyLoading = false;

                IsMaskBackgroundEnabled = composer.HasPersons;
                IsMaskPersonEnabled = composer.HasPersons;
                IsMaskSkyEnabled = composer.HasSky;
            }
        }

        private void RaiseCheckImageDetection()
        {
            // Detection is only requested while the masking panel is visible.
            if (IsMaskingVisible)
            {
                _composerStorage.CurrentImageComposer?.RaiseCheckImageDetection();
            }
        }

        private void ResetLayers()
        {
            // GetLayers returns null for a composer of another image, in which case the current
            // list and selection are kept. Otherwise fresh view models replace the whole
            // collection, and the selection is resolved again by id because the old LayerViewModel
            // instances are discarded.
            var layers = GetLayers()?.Select(x => CreateLayerViewModel(x)).Reverse().ToObservableCollection();
            if (layers != null)
            {
                Layers = layers;
                SelectComposerCurrentLayer();
            }
        }


        private void UpdateLayersList()
        {
            ResetLayers();
        }

        private void OnMaskingVisibilityChanged(bool isMaskingVisible)
        {
            IsMaskingVisible = isMaskingVisible;
            // Changing masking visibility moves the selection to the base layer, unless it is
            // already selected, and requests detection.
            SelectBaseLayer();
            RaiseCheckImageDetection();
        }

        private void SelectBaseLayer()
        {
            if (CurrentLayer?.IsBaseLayer != true)
            {
                CurrentLayer = Layers?.FirstOrDefault(x => x.IsBaseLayer);
            }
        }

        private void OnLayerMoved()
        {
            // Compares the view's ids, sorted by descending Order, with the composer's order. A
            // rebuild happens only when they differ, so a move the view already shows does not
            // recreate every row. A null list or a null model result counts as empty.
            var layers = (Layers ?? Enumerable.Empty<LayerViewModel>()).OrderByDescending(l => l.Order).Select(l => l.Id);
            var modelLayers = (GetLayers() ?? Enumerable.Empty<ILayerModel>()).Select(l => l.Id);
            if (!layers.SequenceEqual(modelLayers))
            {
                ResetLayers();
            }
        }

        /// <summary>
        /// Mirrors an index between view order and model order: with Count 4, index 0 gives 3 and
        /// index 3 gives 0.
        /// </summary>
        private int GetReversedIndex(int index) => Layers.Count - index - 1;

        /// <summary>
        /// When Layers is null the lifted comparison is false, so every index is invalid.
        /// </summary>
        private bool IsIndexValid(int index) => index >= 0 && index < Layers?.Count;

        private LayerViewModel CreateLayerViewModel(ILayerModel layerModel)
        {
            // Only the base layer gets the cached thumbnail; every other layer is passed null.
            var layer = new LayerViewModel(layerModel?.IsBaseLayer == true && _baseLayerPreview != null ? _baseLayerPreview : null,
                layerModel, _historyService, _layerCreator, _composerStorage, _instrumentCollapser, _maskNavigator);
            return layer;
        }

        private void CreateOnlyBaseLayer(string imageFilePath, string imageGuid)
        {
            // Placeholder row built without a layer model or mask navigator, shown while the
            // composer for the new image is not ready; it is replaced when ResetLayers runs for
            // that image.
            var baseLayerModel = new LayerViewModel(_baseLayerPreview, _historyService, _layerCreator, _composerStorage, _instrumentCollapser);
            Layers = new ObservableCollection<LayerViewModel>() { baseLayerModel };
            CurrentLayer = baseLayerModel;
            if (_baseLayerPreview == null)
            {
                // Preview loading runs on the thread pool and is not awaited, so the panel appears
                // immediately.
                Task.Run(() => GeneratePreviewForBaseLayer(imageFilePath, imageGuid)).DontAwait();
            }
        }

        private void GeneratePreviewForBaseLayer(string imageFilePath, string imageGuid)
        {
            var preview = GetBitmap(imageFilePath);
            // The guid is checked after the slow load and again inside the dispatched callback,
            // because another image may start loading in between; a preview for a superseded image
            // is dropped. Storing it in _baseLayerPreview lets later rebuilds give the base row
            // this thumbnail.
            if (CurrentImageGuid == imageGuid && preview != null)
            {
                _baseLayerPreview = preview;
                _dispatcher.InvokeAsync(() =>
                {
                    if (CurrentImageGuid == imageGuid)
                    {
                        var baseLayerVM = Layers?.ToList().FirstOrDefault(layer => layer.IsBaseLayer);
                        baseLayerVM?.SetPreview(preview);
                    }
                });
            }
        }

        private BitmapSource GetBitmap(string path)
        {
            BitmapSource preview = null;
            if (!string.IsNullOrEmpty(path))
            {
                preview = ((BitmapPreviewImage)_previewLoader.GetPreview(path, _previewSize, true))?.Source;
                // Freezing a WPF BitmapSource makes it read-only and usable from other threads.
                // This is needed because it is created on a worker thread and handed to the
                // dispatcher.
                if (preview?.CanFreeze == true)
                {
                    preview.Freeze();
                }
            }

            return preview;
        }

        private void UpdateLayerEnabled(string layerId)
        {
            Layers?.FirstOrDefault(x => x.Id == layerId)?.UpdateIsEnabled();
        }

        private void AddSkyLayerCommandExecute()
        {
            AddLayer(LayerMaskingType.Sky);
        }

        private void AddForegroundLayerCommandExecute()
        {
            var type = LayerMaskingType.People;
            // Only the people mask writes a performance-log start entry.
            _logger.WriteLogStart($"Mask {type.GetDescription()}", true);
            AddLayer(type);
        }

        private void AddBackgroundLayerCommandExecute()
        {
            AddLayer(LayerMaskingType.Background);
        }

        private void AddLayer(LayerMaskingType type)
        {
            // All three masking types used by the commands pass this check, so each add calls
            // CreateAIMask before the adjustment layer is added.
            if (type is LayerMaskingType.Background or LayerMaskingType.People or LayerMaskingType.Sky)
            {
                _maskNavigator.CreateAIMask();
            }
            var name = GetLayerName(type);
            _composerStorage.CurrentImageComposer?.AddAdjustmentLayer(name, type);
            Analytics.Send(AnalyticsEventsEnum.CreateMaskToolPress, type.GetDescription());
        }

        private string GetLayerName(LayerMaskingType maskingType)
        {
            var names = this.Layers?.Select(x => x.Name);
            // The base name is the translated description of the masking type, and it is passed to
            // NextNameHelper.GetNextName together with the names already in the list.
            return NextNameHelper.GetNextName(names, maskingType.GetDescription().Translate());
        }

        private IReadOnlyCollection<ILayerModel> GetLayers()
        {
            var composer = _composerStorage.CurrentImageComposer;
            if (composer?.ImageGuid != CurrentImageGuid)
            {
                return null;
            }

            return composer?.GetLayers();
        }

        private string GetCurrentLayerId()
        {
            var composer =_composerStorage.CurrentImageComposer;
            if (composer?.ImageGuid != CurrentImageGuid)
            {
                return string.Empty;
            }

            // Returns string.Empty for a composer of another image and null when the composer has
            // no current layer; SelectComposerCurrentLayer treats both as no selection.
            return composer?.CurrentLayer?.Id;
        }
    }
}
