/*
 * Gives the move-texture view model read access to the current composer's current layer and to the
 * render manager's image state: sizes, position, scale and layer transforms as WPF matrices. The
 * constructor subscribes to the render manager's ImageStateInfoChanged and re-raises it as a
 * parameterless event. That event is posted through the dispatcher with BeginInvoke, so listeners
 * run later rather than on the raising call.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Texture;
using Common.Core.Interfaces.ImageView;
using Common.Core.Models.Image;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.UI.Extensions;

namespace TalleLin.UI.LayerTransform.Models
{
	public class MoveTextureModel : IMoveTextureModel
	{
		private readonly IRenderManager _renderManager;

		private readonly IDispatcher _dispatcher;

		private readonly IImageComposerStorage _imageComposerStorage;

		public event Action ImageStateInfoChanged;

		public MoveTextureModel(IRenderManager renderManager, IDispatcher dispatcher, IImageComposerStorage imageComposerStorage)
		{
			_renderManager = renderManager;
			_dispatcher = dispatcher;
			_imageComposerStorage = imageComposerStorage;
			_renderManager.ImageStateInfoChanged += RaiseImageChanged;
		}

		public IControlSettings GetControlSettings()
		{
			return new ControlSettings(null)
			{
				ControlType = Common.Infrastructure.Enums.NavigationToViewEnum.MoveTextureMode,
				IsCanQuickCompare = true,
				IsCanSplitCompare = true
			};
		}

		public IntSize GetFullImageSize()
		{
			// Size of the current layer itself; this can differ from the displayed image size
			// returned by GetImageSize.
			return _imageComposerStorage.CurrentImageComposer.CurrentLayer.GetSize();
		}

		public double GetScale()
		{
			ImageStateInfo imageStateInfo = _renderManager.ImageState.ImageStateInfo;
			// Removes the DPI factor from the view scale; for example, Scale 1.5 at DpiScale 1.25
			// gives 1.2.
			return imageStateInfo.Scale / imageStateInfo.DpiScale;
		}

		public IntSize GetImageSize()
		{
			// A missing storage or image info gives a zero-size IntSize instead of throwing.
			return _renderManager.ImageStorage?.ImageInfo?.CurrentImageSize ?? default(IntSize);
		}

		public Point GetImagePosition()
		{
			// A missing state or state info gives the default point (0,0).
			return _renderManager.ImageStorage.ImageState?.ImageStateInfo?.Position ?? default(Point);
		}

		private void RaiseImageChanged(ImageStateInfo stateInfo = null)
		{
			// The state argument is dropped; listeners are invoked asynchronously through the
			// dispatcher.
			_dispatcher.BeginInvoke(delegate
			{
				this.ImageStateInfoChanged?.Invoke();
			});
		}

		public Point GetZoomPosition()
		{
			ILayerModel currentLayer = _imageComposerStorage.CurrentImageComposer?.CurrentLayer;
			Point position = _renderManager.ImageStorage.ImageState.ImageStateInfo.Position;
			if (currentLayer != null)
			{
				int width = _renderManager.ImageStorage.ImageInfo.CurrentImageSize.Width;
				int height = _renderManager.ImageStorage.ImageInfo.CurrentImageSize.Height;
				int widthDifference = currentLayer.GetSize().Width - width;
				int heightDifference = currentLayer.GetSize().Height - height;
				// Half the size difference centres the layer on the image. A 1200x800 layer over a
				// 1000x600 image shifts the position by (100,100). Math.Round rounds to even, so a
				// difference of 101 gives 50.5, which becomes 50.
				Vector centringOffset = new Vector(Math.Round(widthDifference / 2.0), Math.Round(heightDifference / 2.0));
				position.Offset(centringOffset.X, centringOffset.Y);
			}
			return position;
		}

		public Matrix GetCurrentTransform()
		{
			return _imageComposerStorage.CurrentImageComposer.CurrentLayer.GetTransform().ToMatrix();
		}

		public Matrix GetDefaultTransform()
		{
			return _imageComposerStorage.CurrentImageComposer.CurrentLayer.GetDefaultTransform().ToMatrix();
		}

		public void SetOriginalAutoScale()
		{
			ILayerModel currentLayer = _imageComposerStorage.CurrentImageComposer?.CurrentLayer;
			if (currentLayer != null)
			{
				// Restores auto scaling to the layer's original scale mode; with no composer or
				// layer, nothing happens.
				currentLayer.SetAutoScale(currentLayer.GetOriginalScaleMode());
			}
		}
	}
}
