/*
 * Holds the tilt-shift values the view binds to and relays them to and from TiltShiftModel.
 * OnNavigateTo hooks the model's events, activates the model and loads image control settings, and
 * OnNavigateFrom undoes each step. The command sends the current property values to the model as
 * either a preview or a commit. SetTiltShiftFromCore writes the model's values back into the bound
 * properties.
 */
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Cursors;
using Common.MVVM;
using Common.TiltShift.Models;
using Prism.Commands;

namespace Common.TiltShift.ViewModels
{
	public class TiltShiftViewModel : ObservableItem, INavigateAwareExtended
	{
		private readonly TiltShiftModel _tiltShiftModel;

		#region Fields
		private readonly IImageViewModel _imageViewModel;

		private Point _centerPoint;
		private double _angleRadians;
		private double _gradientRegion;
		private double _centerRegion;

		private DelegateCommand<bool?>? _tiltShiftChangedCommand;
		#endregion

		#region Properties
		public Point CenterPoint
		{
			get => _centerPoint;
			set => SetProperty(ref _centerPoint, value);
		}

		public double AngleRadians
		{
			get => _angleRadians;
			set => SetProperty(ref _angleRadians, value);
		}

		public double GradientRegion 
		{
			get => _gradientRegion;
			set => SetProperty(ref _gradientRegion, value);
		}

		public double CenterRegion
		{
			get => _centerRegion;
			set => SetProperty(ref _centerRegion, value);
		}

		/// <summary>
		/// The argument selects the kind of update: true previews, false commits with history, and
		/// null does nothing.
		/// </summary>
		public DelegateCommand<bool?> TiltShiftChangedCommand =>
			_tiltShiftChangedCommand ??= new DelegateCommand<bool?>(TiltShiftChangedCommandExecute);

		private double _imageControlWidth;
		private double _imageControlHeight;
		private IImageView _imageView;

		public IImageView ImageView
		{
			get => _imageView;
			set => SetProperty(ref _imageView, value);
		}

		public double ImageControlWidth
		{
			get => _imageControlWidth;
			set => SetProperty(ref _imageControlWidth, value);
		}

		public double ImageControlHeight
		{
			get => _imageControlHeight;
			set => SetProperty(ref _imageControlHeight, value);
		}
		#endregion

		#region .ctor
		public TiltShiftViewModel(IImageView imageView, TiltShiftModel tiltShiftModel)
		{
			_tiltShiftModel = tiltShiftModel;
			ImageView = imageView.OrThrowIfNull(nameof(imageView));
			_imageViewModel = imageView.ViewModel;
		}
		#endregion

		#region INavigateAware members
		public void OnNavigateTo()
		{
			// The handler is attached before the model is activated, so it catches every
			// SetTiltShiftFromCore raised from then on.
			_tiltShiftModel.SetTiltShiftFromCore += OnSetTiltShiftFromCore;
			_tiltShiftModel.OnNavigateTo();
			_tiltShiftModel.ImageSizeChanged += UpdateControlSize;
			_imageViewModel.LoadControlSettings(CreateControlSettings());
			// Reads the current size once, because the handler above only covers changes made
			// after subscribing.
			UpdateControlSize(_tiltShiftModel.GetImageSize());
		}

		public void OnNavigateFrom(NavigationToViewEnum destinationMode)
		{
			// The model is deactivated first, so its event subscriptions are gone before the
			// control settings reset and the handlers are detached.
			_tiltShiftModel.OnNavigateFrom(destinationMode);
			_imageViewModel.ResetControlSettings();
			_tiltShiftModel.SetTiltShiftFromCore -= OnSetTiltShiftFromCore;
			_tiltShiftModel.ImageSizeChanged -= UpdateControlSize;
			_imageViewModel.PartImageZoom = null;
		}
		#endregion

		#region Command Handlers

		private void TiltShiftChangedCommandExecute(bool? isPreview)
		{
			// A null argument from the binding is ignored.
			if (!isPreview.HasValue)
				return;

			if (isPreview.Value)
			{
				// Preview pushes values into the filter without recording history or moving the
				// model's baseline.
				_tiltShiftModel.PreviewUpdate(new TiltShiftEffectPatameters()
				{
					Center = _centerPoint,
					Angle = _angleRadians,
					CenterRegion = _centerRegion,
					GradientRegion = _gradientRegion
				});
			}
			else
			{
				// Commit records a history entry from the last committed state to these values.
				_tiltShiftModel.Update(new TiltShiftEffectPatameters()
				{
					Center = _centerPoint,
					Angle = _angleRadians,
					CenterRegion = _centerRegion,
					GradientRegion = _gradientRegion
				});
			}
			
		}
		#endregion

		#region Events

		/// <summary>
		/// Only refreshes the bound properties. These setters never call the model, so values
		/// coming from the filter are not sent back.
		/// </summary>
		private void OnSetTiltShiftFromCore(TiltShiftEffectPatameters effectPatameters)
		{
			CenterPoint = effectPatameters.Center;
			CenterRegion = effectPatameters.CenterRegion;
			GradientRegion = effectPatameters.GradientRegion;
			AngleRadians = effectPatameters.Angle;
		}
		private void UpdateControlSize(Size size)
		{
			ImageControlHeight = size.Height;
			ImageControlWidth = size.Width;
		}

		/// <summary>
		/// The null cursor is cast to pick the constructor overload. Quick and split compare are
		/// turned off here, in line with the toolbar buttons the model disables.
		/// </summary>
		private IControlSettings CreateControlSettings() 
			=> new ControlSettings((IDynamicCursor)null)
			{
				ControlType = NavigationToViewEnum.VTiltShiftView,
				IsCanQuickCompare = false,
				IsCanSplitCompare = false,
				StartZoomMode = ZoomModeEnum.PreventRatio
			};
		#endregion
	}
}
