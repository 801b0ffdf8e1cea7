/*
 * Code-behind for the move-texture view. It builds its view model by hand from container-resolved
 * services and the injected image view, and it turns a short, motionless single click into a layer
 * selection. Mouse down records the position and timestamp; mouse up selects only if the pointer
 * has not moved and the press lasted less than the system double-click time. Selection maps each
 * layer's rectangle into view coordinates, tests layers from the end of the composer's list
 * backwards, and picks the first one that contains the point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Common.Core.Interfaces.ImageView;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.UI.Extensions;
using TalleLin.UI.LayerTransform.Models;
using TalleLin.UI.LayerTransform.ViewModels;
using Unity;

namespace TalleLin.UI.LayerTransform.Views;

public partial class MoveTextureView : UserControl
{
	private readonly IImageView _imageView;

	private MoveTextureViewModel _moveTextureViewModel;

	private Point _mouseDownPosition;

	private int _mouseDownTimeStamp;

	public MoveTextureView(IImageView imageView)
	{
		_imageView = imageView;
		InitializeComponent();
		LoadDataContext();
	}

	private void LoadDataContext()
	{
		MoveTextureModel model = IOContainer.Instance.Resolve<MoveTextureModel>();
		IImageComposerStorage composerStorage = IOContainer.Instance.Resolve<IImageComposerStorage>();
		Prism.Events.IEventAggregator eventAggregator = IOContainer.Instance.Resolve<Prism.Events.IEventAggregator>();
		Common.Core.Models.History.IImageOperationManager historyService = IOContainer.Instance.Resolve<Common.Core.Models.History.IImageOperationManager>();
		Common.Core.Interfaces.History.IHistoryNavigator historyNavigator = IOContainer.Instance.Resolve<Common.Core.Interfaces.History.IHistoryNavigator>();
		_moveTextureViewModel = new MoveTextureViewModel(model, _imageView, composerStorage, eventAggregator, historyService, historyNavigator);
		base.DataContext = _moveTextureViewModel;
	}

	private void OnMouseDown(object sender, MouseButtonEventArgs e)
	{
		// Only the first click of a series is recorded, so the second press of a double click does
		// not restart the timing.
		if (e.ClickCount == 1)
		{
			_mouseDownPosition = e.GetPosition(this);
			_mouseDownTimeStamp = e.Timestamp;
		}
	}

	private void OnMouseUp(object sender, MouseButtonEventArgs e)
	{
		// The default point stands for "no press recorded" and is reset after each release, so a
		// release without a recorded press does nothing; a press exactly at (0,0) counts as none.
		if (!(_mouseDownPosition == default(Point)) && e.ClickCount == 1)
		{
			// Equality is exact, so any movement, even one pixel, means no selection; timestamps
			// are in milliseconds.
			if (e.GetPosition(this) == _mouseDownPosition && e.Timestamp - _mouseDownTimeStamp < System.Windows.Forms.SystemInformation.DoubleClickTime)
			{
				SelectLayer(_mouseDownPosition);
			}
			_mouseDownPosition = default(Point);
		}
	}

	private void SelectLayer(Point point)
	{
		double scale = _moveTextureViewModel.GetScale();
		// Reversed, so the last layer in the composer's list is tested first and the first hit
		// wins.
		IEnumerable<ILayerModel> layersTopFirst = _moveTextureViewModel.GetLayers()?.Reverse();
		if (layersTopFirst?.Any() == true)
		{
			Point imagePosition = _moveTextureViewModel.GetImagePosition();
			Common.ImageProcessing.Primitives.IntSize imageSize = _moveTextureViewModel.GetImageSize();
			foreach (ILayerModel item in layersTopFirst)
			{
				Common.ImageProcessing.Primitives.IntSize size = item.GetSize();
				int widthDifference = size.Width - imageSize.Width;
				int heightDifference = size.Height - imageSize.Height;
				Point layerOrigin = new Point(imagePosition.X, imagePosition.Y);
				// Same centring as in the model; a layer 200 wider than the image shifts the
				// origin right by 100.
				Vector centringOffset = new Vector(Math.Round(widthDifference / 2.0), Math.Round(heightDifference / 2.0));
				layerOrigin.Offset(centringOffset.X, centringOffset.Y);
				Matrix layerToView = Matrix.Identity;
				layerToView.Translate(layerOrigin.X, layerOrigin.Y);
				// The centre uses integer division, so a width of 1001 scales about 500.
				layerToView.ScaleAt(scale, scale, size.Width / 2, size.Height / 2);
				// WPF matrix products apply left to right, so a point goes through the layer
				// transform first, then the origin shift, then scaling.
				layerToView = item.GetTransform().ToMatrix() * layerToView;
				// Finally the box is centred in the control; for example, a render width of 1000
				// and a layer width of 800 add 100.
				layerToView.Translate((base.RenderSize.Width - size.Width) / 2.0, (base.RenderSize.Height - size.Height) / 2.0);
				Geometry geometry = new RectangleGeometry(new Rect(0.0, 0.0, size.Width, size.Height), 0.0, 0.0, new MatrixTransform(layerToView));
				// FillContains tests the transformed shape, so rotation or skew in the layer
				// transform is taken into account.
				if (geometry.FillContains(point))
				{
					_moveTextureViewModel.SetCurrentLayer(item);
					break;
				}
			}
		}
	}
}
