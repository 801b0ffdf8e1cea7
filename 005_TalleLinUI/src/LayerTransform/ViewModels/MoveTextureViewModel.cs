/*
 * Drives the move-texture mode, in which the transform of the current layer is changed through a
 * frame control. It keeps the bound size, offset and scale in step with the image and records each
 * mouse gesture as one undoable history step. OnNavigateTo does its setup only when a current
 * layer exists: it subscribes to the space key, to the layer's Reset and TransformChanged events
 * and to the model's image change, and it enables zoom and quick compare. Frame edits come in
 * through FrameChangedCommand and are written straight onto the layer. They are ignored until
 * FrameLoadedCommand has pushed the layer's transform into the frame through SetMatrixAction.
 */
using Common.Transformation.Control.Events;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Interfaces.ImageView;
using Common.Core.Models.History;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.MVVM;
using Common.UI.Events.KeyDownEvents;
using Prism.Commands;
using Prism.Events;
using TalleLin.UI.LayerTransform.Models;
using TalleLin.Core.Layers;

namespace TalleLin.UI.LayerTransform.ViewModels;

internal class MoveTextureViewModel : ObservableItem, INavigateAware
{
	private readonly IImageViewModel _imageViewModel;

	private readonly IImageOperationManager _historyService;

	private readonly IHistoryNavigator _historyNavigator;

	private readonly MoveTextureModel _model;

	private double _imageWidth;

	private double _imageHeight;

	private ICommand _frameChangedCommand;

	private ICommand _mouseWheelCommand;

	private ICommand _mouseDownCommand;

	private ICommand _mouseUpCommand;

	private ICommand _frameMouseDoubleClickCommand;

	private readonly IImageComposerStorage _composerStorage;

	private double _scale;

	private bool _isSpacePressed;

	private readonly IEventAggregator _eventAggregator;

	/// <summary>
	/// Token kept so OnNavigateFrom can unsubscribe the space-key handler.
	/// </summary>
	private SubscriptionToken _spaceKeyEventSubscription;

	private double _offsetY;

	private double _offsetX;

	private Matrix _currentMatrix;

	/// <summary>
	/// Public setter, private getter. This is the only path by which matrices reach the frame: on
	/// load, on layer Reset and on layer TransformChanged.
	/// </summary>
	private Action<Matrix> _setMatrixAction;

	private ICommand _frameLoaded;

	/// <summary>
	/// Gates OnFrameChanged. It stays false until OnFrameLoaded has pushed the layer's transform
	/// into the frame and is cleared again on leaving, so earlier frame reports do not overwrite
	/// the layer.
	/// </summary>
	private bool _isLoaded;

	/// <summary>
	/// Matrix captured on mouse down; it becomes the undo target when the gesture ends in
	/// OnMouseUp.
	/// </summary>
	private Matrix _previousTransform;

	/// <summary>
	/// The layer whose events were hooked, kept so unsubscription targets that same layer even if
	/// the composer's current layer has changed since.
	/// </summary>
	private ILayerModel _subscribedLayer;

	public IImageView ImageView { get; }

	public bool IsSpacePressed
	{
		get
		{
			return _isSpacePressed;
		}
		private set
		{
			SetProperty(ref _isSpacePressed, value, "IsSpacePressed");
		}
	}

	public double ImageWidth
	{
		get
		{
			return _imageWidth;
		}
		private set
		{
			SetProperty(ref _imageWidth, value, "ImageWidth");
		}
	}

	public double ImageHeight
	{
		get
		{
			return _imageHeight;
		}
		private set
		{
			SetProperty(ref _imageHeight, value, "ImageHeight");
		}
	}

	public ICommand FrameMouseDoubleClickCommand => _frameMouseDoubleClickCommand ?? (_frameMouseDoubleClickCommand = new DelegateCommand(OnFrameMouseDoubleClick));

	public ICommand MouseWheelCommand => _mouseWheelCommand ?? (_mouseWheelCommand = new DelegateCommand<MouseWheelEventArgs>(OnMouseWheel));

	public ICommand MouseDownCommand => _mouseDownCommand ?? (_mouseDownCommand = new DelegateCommand(OnMouseDown));

	public ICommand MouseUpCommand => _mouseUpCommand ?? (_mouseUpCommand = new DelegateCommand(OnMouseUp));

	public ICommand FrameChangedCommand => _frameChangedCommand ?? (_frameChangedCommand = new DelegateCommand<TransformChangedEventArgs>(OnFrameChanged));

	public ICommand FrameLoadedCommand => _frameLoaded ?? (_frameLoaded = new DelegateCommand(OnFrameLoaded));

	public double OffsetY
	{
		get
		{
			return _offsetY;
		}
		set
		{
			SetProperty(ref _offsetY, value, "OffsetY");
		}
	}

	public double OffsetX
	{
		get
		{
			return _offsetX;
		}
		set
		{
			SetProperty(ref _offsetX, value, "OffsetX");
		}
	}

	public double Scale
	{
		get
		{
			return _scale;
		}
		private set
		{
			SetProperty(ref _scale, value, "Scale");
		}
	}

	public void SetCurrentLayer(ILayerModel layer)
	{
		if (layer != null)
		{
			IImageComposer currentImageComposer = _composerStorage.CurrentImageComposer;
			// Switches the composer only for a layer with a different id; a null layer or a
			// missing composer leaves it unchanged.
			if (currentImageComposer != null && currentImageComposer.CurrentLayer?.Id != layer.Id)
			{
				currentImageComposer.SetCurrentLayer(layer);
			}
		}
	}

	public Matrix CurrentMatrix
	{
		get
		{
			return _currentMatrix;
		}
		private set
		{
			SetProperty(ref _currentMatrix, value, "CurrentMatrix");
		}
	}

	public Action<Matrix> SetMatrixAction
	{
		private get
		{
			return _setMatrixAction;
		}
		set
		{
			SetProperty(ref _setMatrixAction, value, "SetMatrixAction");
		}
	}

	public MoveTextureViewModel(MoveTextureModel model, IImageView imageView, IImageComposerStorage composerStorage, IEventAggregator eventAggregator, IImageOperationManager historyService, IHistoryNavigator historyNavigator)
	{
		ImageView = imageView;
		_imageViewModel = imageView.ViewModel;
		_model = model;
		_composerStorage = composerStorage;
		_eventAggregator = eventAggregator;
		_historyService = historyService;
		_historyNavigator = historyNavigator;
	}

	public void OnNavigateTo()
	{
		// All setup below requires a current layer; without one the mode subscribes to nothing.
		if (((_composerStorage != null) ? _composerStorage.CurrentImageComposer?.CurrentLayer : null) != null)
		{
			CurrentMatrix = _model.GetCurrentTransform();
			// Delivered on the UI thread and held weakly, because keepSubscriberReferenceAlive is
			// false.
			_spaceKeyEventSubscription = _eventAggregator.GetEvent<SpaceKeyEvent>().Subscribe(OnSpaceKeyEvent, ThreadOption.UIThread, false);
			_imageViewModel.LoadControlSettings(_model.GetControlSettings());
			SubscribeOnLayerEvents();
			// Called once directly, so size, offset and scale are filled before the first
			// image-state change arrives.
			OnImageChanged();
			_model.ImageStateInfoChanged += OnImageChanged;
			_eventAggregator.GetEvent<Common.Infrastructure.Events.TopToolbarEnabledEvents.ZoomEnabled>().Publish(true);
			_eventAggregator.GetEvent<Common.Infrastructure.Events.TopToolbarEnabledEvents.QuickCompareEnabled>().Publish(true);
		}
	}

	public void OnNavigateFrom()
	{
		// Clearing this first stops frame reports that arrive after leaving from writing to the
		// layer.
		_isLoaded = false;
		_eventAggregator.GetEvent<SpaceKeyEvent>().Unsubscribe(_spaceKeyEventSubscription);
		_imageViewModel?.ResetControlSettings();
		UnsubscribeFromLayerEvents();
		UpdateDetection();
		_model.ImageStateInfoChanged -= OnImageChanged;
	}

	public IEnumerable<ILayerModel> GetLayers()
	{
		return _composerStorage?.CurrentImageComposer?.GetLayers();
	}

	public double GetScale()
	{
		return _model.GetScale();
	}

	public Common.ImageProcessing.Primitives.IntSize GetImageSize()
	{
		return _model.GetImageSize();
	}

	public Point GetImagePosition()
	{
		return _model.GetImagePosition();
	}

	private void UpdateDetection()
	{
		ILayerModel currentLayer = _composerStorage.CurrentImageComposer?.CurrentLayer;
	}

	private void SubscribeOnLayerEvents()
	{
		// Requires the current layer to be a LayerModel, because TransformChanged is reached only
		// through that type.
		ILayerModel currentLayer = (_subscribedLayer = _composerStorage.CurrentImageComposer.CurrentLayer);
		currentLayer.Reset += SetDefaultTransform;
		((LayerModel)currentLayer).TransformChanged += OnTransformChanged;
	}

	private void UnsubscribeFromLayerEvents()
	{
		if (_subscribedLayer != null)
		{
			_subscribedLayer.Reset -= SetDefaultTransform;
			((LayerModel)_subscribedLayer).TransformChanged -= OnTransformChanged;
		}
	}

	private void OnMouseUp()
	{
		// Pairs with OnMouseDown, which turned high resolution off for the gesture.
		_composerStorage.CurrentImageComposer?.EnableHighResolution();
		// Matrix is a struct, so these locals are value copies fixed at release, and later
		// gestures cannot alter what the closures replay.
		Matrix currentTransform = CurrentMatrix;
		Matrix previousTransform = _previousTransform;
		// The id, not the layer object, is captured, so undo and redo look the layer up again; if
		// it is gone by then, SetTransform does nothing.
		string layerId = _composerStorage.CurrentImageComposer?.CurrentLayer?.Id;
		Func<Task> redoAction = delegate
		{
			SetTransform(currentTransform, layerId);
			return Task.CompletedTask;
		};
		Func<Task> undoAction = delegate
		{
			SetTransform(previousTransform, layerId);
			return Task.CompletedTask;
		};
		// The layer already holds currentTransform from OnFrameChanged, so only the redo/undo pair
		// is handed to history here.
		_historyService.RecordActionWithoutExecute(redoAction, undoAction, null);
	}

	/// <summary>
	/// Writes the matrix onto the layer found by id and raises TransformChanged with it. For the
	/// subscribed layer, this reaches OnTransformChanged and pushes the matrix back into the frame.
	/// </summary>
	private void SetTransform(Matrix currentTransform, string layerId)
	{
		// Matrix components are passed in the order M11, M12, M21, M22, OffsetX, OffsetY.
		Common.ImageProcessing.Primitives.MatrixData matrixData = new Common.ImageProcessing.Primitives.MatrixData(currentTransform.M11, currentTransform.M12, currentTransform.M21, currentTransform.M22, currentTransform.OffsetX, currentTransform.OffsetY);
		ILayerModel layerModel = _composerStorage.CurrentImageComposer?.GetLayerById(layerId);
		if (layerModel != null)
		{
			layerModel.SetTransform(matrixData);
			((LayerModel)layerModel).RaiseTransformChanged(currentTransform);
		}
	}

	private void OnMouseDown()
	{
		_composerStorage.CurrentImageComposer?.DisableHighResolution();
		// Snapshot of the matrix before dragging, read by OnMouseUp as the undo value.
		_previousTransform = CurrentMatrix;
	}

	private void OnFrameChanged(TransformChangedEventArgs args)
	{
		// Ignored until OnFrameLoaded has run and after OnNavigateFrom.
		if (_isLoaded)
		{
			Matrix matrix = args.Matrix;
			CurrentMatrix = matrix;
			Common.ImageProcessing.Primitives.MatrixData matrixData = new Common.ImageProcessing.Primitives.MatrixData(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.OffsetX, matrix.OffsetY);
			// The layer is updated on every frame change, while history gets one entry per gesture
			// in OnMouseUp.
			_composerStorage.CurrentImageComposer.CurrentLayer.SetTransform(matrixData);
		}
	}

	private void OnImageChanged()
	{
		// Binds the layer's full size, the centred position from GetZoomPosition as the offset,
		// and the DPI-adjusted scale.
		Common.ImageProcessing.Primitives.IntSize fullImageSize = _model.GetFullImageSize();
		ImageHeight = fullImageSize.Height;
		ImageWidth = fullImageSize.Width;
		Point zoomPosition = _model.GetZoomPosition();
		OffsetX = zoomPosition.X;
		OffsetY = zoomPosition.Y;
		Scale = _model.GetScale();
	}

	private void OnSpaceKeyEvent(bool isSpacePressed)
	{
		IsSpacePressed = isSpacePressed;
	}

	private void OnMouseWheel(MouseWheelEventArgs e)
	{
		// The original wheel event is marked handled, then re-raised as a new PreviewMouseWheel on
		// the image view, so the image view handles the wheel instead.
		e.Handled = true;
		var eventArgs = CreateMouseWheelEvent(e);
		((UIElement)ImageView).RaiseEvent(eventArgs);
	}

	private void OnFrameMouseDoubleClick()
	{
		SetAutoScaleForLayer();
	}

	private static MouseWheelEventArgs CreateMouseWheelEvent(MouseWheelEventArgs e)
	{
		// New args copy device, timestamp and delta; the only other thing set on them is
		// RoutedEvent, which becomes PreviewMouseWheelEvent.
		MouseWheelEventArgs mouseWheelEventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
		mouseWheelEventArgs.RoutedEvent = UIElement.PreviewMouseWheelEvent;
		return mouseWheelEventArgs;
	}

	private void OnFrameLoaded()
	{
		if (((_composerStorage != null) ? _composerStorage.CurrentImageComposer?.CurrentLayer : null) != null)
		{
			// The layer's stored transform is pushed into the frame before _isLoaded turns on, so
			// the frame starts from the layer's actual matrix.
			SetMatrixAction?.Invoke(_model.GetCurrentTransform());
			_isLoaded = true;
		}
	}

	private void SetDefaultTransform()
	{
		if (((_composerStorage != null) ? _composerStorage.CurrentImageComposer?.CurrentLayer : null) != null)
		{
			// On layer Reset, the default transform goes only to the frame here; nothing in this
			// method writes it to the layer.
			SetMatrixAction?.Invoke(_model.GetDefaultTransform());
		}
	}

	private void SetAutoScaleForLayer()
	{
		_model.SetOriginalAutoScale();
		// Re-reads size, offset and scale right away rather than waiting for an image-state event.
		OnImageChanged();
	}

	private void OnTransformChanged(Matrix? currentTransform)
	{
		if (((_composerStorage != null) ? _composerStorage.CurrentImageComposer?.CurrentLayer : null) != null)
		{
			// A null argument means no matrix was supplied, so the layer's stored transform is
			// read instead.
			Matrix transform = currentTransform ?? _model.GetCurrentTransform();
			SetMatrixAction?.Invoke(transform);
		}
	}
}
