/*
 * Hosts the luminosity tool's image area. On navigation it subscribes to mask visibility and image
 * size events, navigates the model and the settings view model, and loads control settings with
 * the cross cursor. OnNavigateFrom reverses these steps and clears the part zoom. A click on the
 * image becomes a pixel, mapped through the current flip and rotation, from which the model
 * derives luminosity settings. SettingsViewModel, Model and RenderManager are set through Unity's
 * [Dependency] property injection rather than the constructor, so they must be filled before
 * OnNavigateTo runs.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Infrastructure;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Luminosity.Models;
using Common.MVVM;
using Common.MVVM.Commands;
using Common.MVVM.Helper;
using Prism.Commands;
using Unity;

namespace Common.Luminosity.ViewModels
{
	/// <summary>
	/// Represent brightness correction view model.
	/// </summary>
	public class LuminosityViewModel : ObservableItem, INavigateAwareExtended
	{
		private Size _innerControlSize;
		private Size _outerControlSize;
		private Size _screenImageSize;
		/// <summary>
		/// ImageControlWidth and ImageControlHeight follow the model's image size through
		/// UpdateControlSize.
		/// </summary>
		private double _imageControlWidth;
		private double _imageControlHeight;

		private IImageView _imageView;
		/// <summary>
		/// Captured once in the constructor; it is used for control settings, mask visibility and
		/// part zoom.
		/// </summary>
		private readonly IImageViewModel _imageViewModel;
		private DelegateCommand<MouseButtonEventArgs> _pointSelectedCommand;

		#region Properties

		[Dependency]
		public LuminositySettingsViewModel SettingsViewModel { get; set; }

		[Dependency]
		public ILuminosityModel Model { get; set; }

		[Dependency]
		public IRenderManager RenderManager { get; set; }

		public Size InnerControlSize
		{
			get
			{
				return _innerControlSize;
			}
			set
			{
				SetProperty(ref _innerControlSize, value);
			}
		}

		public Size OuterControlSize
		{
			get
			{
				return _outerControlSize;
			}
			set
			{
				SetProperty(ref _outerControlSize, value);
			}
		}

		public Size ScreenImageSize
		{
			get
			{
				return _screenImageSize;
			}

			set
			{
				SetProperty(ref _screenImageSize, value);
			}
		}

		public double ImageControlWidth
		{
			get
			{
				return _imageControlWidth;
			}

			set
			{
				SetProperty(ref _imageControlWidth, value);
			}
		}

		public double ImageControlHeight
		{
			get
			{
				return _imageControlHeight;
			}

			set
			{
				SetProperty(ref _imageControlHeight, value);
			}
		}

		public IImageView ImageView
		{
			get 
			{ 
				return _imageView;
			}
			set
			{
				SetProperty(ref _imageView, value);
			}
		}

		public DelegateCommand<MouseButtonEventArgs> PointSelectedCommand
		{
			get
			{
				// Created on first access and cached afterwards.
				return _pointSelectedCommand ?? (_pointSelectedCommand
					= new DelegateCommand<MouseButtonEventArgs>(PointSelectedCommandExecute));
			}
		}

		#endregion

		#region Constructor

		public LuminosityViewModel(IImageView imageView)
		{
			ImageView = imageView.OrThrowIfNull(nameof(imageView));
			_imageViewModel = imageView.ViewModel;
		}

		#endregion

		#region Methods

		public void OnNavigateTo()
		{
			// Each handler attached here is detached in OnNavigateFrom, so a visit leaves one
			// subscription at most.
			SettingsViewModel.MaskVisibilityChanged += OnMaskVisibilityChanged;
			Model.ImageSizeChanged += UpdateControlSize;

			Model.OnNavigateTo();
			SettingsViewModel.OnNavigateTo();
			_imageViewModel.LoadControlSettings(CreateControlSettings());
			// Takes the current size directly, because ImageSizeChanged reports only later
			// changes.
			UpdateControlSize(Model.GetImageSize());
		}

		public void OnNavigateFrom(NavigationToViewEnum destinationMode)
		{
			// The model is navigated away first, so its stroke and history are finished before the
			// control settings are reset.
			Model.OnNavigateFrom(destinationMode);
			SettingsViewModel.OnNavigateFrom();
			_imageViewModel.ResetControlSettings();
			Model.ImageSizeChanged -= UpdateControlSize;
			SettingsViewModel.MaskVisibilityChanged -= OnMaskVisibilityChanged;
			_imageViewModel.PartImageZoom = null;
		}

		private IControlSettings CreateControlSettings()
		{
			// Quick compare is allowed and split compare is not, matching the model publishing
			// QuickCompareEnabled as true.
			return new ControlSettings(new LuminosityPickerCursor())
			{
				ControlType = NavigationToViewEnum.Luminosity,
				IsCanQuickCompare = true,
				IsCanSplitCompare = false
			};
		}

		private void OnMaskVisibilityChanged(bool isMaskVisible)
		{
			_imageViewModel.IsMaskVisible = isMaskVisible;
		}

		private void UpdateControlSize(Size size)
		{
			ImageControlHeight = size.Height;
			ImageControlWidth = size.Width;
		}

		private void PointSelectedCommandExecute(MouseButtonEventArgs args)
		{
			// Clicks that another handler has already handled are ignored.
			if (args.Handled == false)
			{
				// The view must be a ContentControl for its visual tree to be searched for the
				// Image child.
				var view = ImageView as ContentControl;
				if (view != null)
				{
					var image = view.FindChild<Image>();
					if (image != null && RenderManager.ImageState != null)
					{
						// The position is taken relative to the Image element, so (0,0) is the
						// image's top-left corner.
						var screenPoint = args.GetPosition(image);
						if (image != null)
						{
							var imageRect = new Rect(image.RenderSize);
							// Clicks outside the rendered image are dropped; with a RenderSize of
							// 800×600, a click at (820, 100) is ignored.
							if (imageRect.Contains(screenPoint))
							{
								// The screen point becomes an image pixel and is then mapped
								// through the current flip and rotation before the model samples
								// it.
								var pointInImage = RenderManager.ImageState.GetImagePointInPixel(screenPoint);
								var unFlipPoint = RenderManager.ImageState.GetFlipRotatePixel(pointInImage);
								Model.CalculateLuminositySettings(unFlipPoint);
							}
						}
					}
				}
			}
		}
		#endregion
	}
}
