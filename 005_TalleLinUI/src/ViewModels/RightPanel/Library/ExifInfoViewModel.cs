/*
 * Turns the file and EXIF data of the image selected in the DAM storage into display strings and
 * flags for the library info panel. An InfoModel built on the event aggregator raises
 * CurrentImageChanged, and the handler refills only when that image is still the storage's
 * SelectedModel, so stale notices are ignored. FillImageInfoProperties is the one path that sets
 * the displayed values. It computes the IsEmpty flags first because the Get…AsString helpers read
 * them. The constructor fills once from SelectedImage, which is still null at that point, so the
 * panel starts in its no-image state.
 */
using System;
using System.Linq;

using Prism.Events;

using Common.Core.Helpers;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Localizer.Helpers;
using Common.MVVM;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Storages;
using TalleLin.UI.Models.RightPanel;

namespace TalleLin.UI.ViewModels.RightPanel.Library
{
	public class ExifInfoViewModel : ObservableItem
	{
		private readonly DAMStorage _damStorage;
		/// <summary>
		/// Translated once when the instance is created, not on each image change.
		/// </summary>
		private readonly string _noCameraInfoText = TranslatorExtension.Translate("Camera: No Data");
		private InfoModel _infoModel;
		private string _cameraFullName;
		private string _lensFullName;
		private string _iso;
		private string _aperture;
		private string _exposureValue;
		private string _focalLength;
		private string _shutterSpeed;
		private int _lightSource;
		private int _meteringMode;
		private WhiteBalanceIconTypeEnum _whiteBalanceIconType;
		private bool _isoIsEmpty;
		private bool _apertureIsEmpty;
		private bool _exposureValueIsEmpty;
		private bool _focalLengthIsEmpty;
		private bool _shutterSpeedIsEmpty;
		private string _fileName;
		private string _fileDate;
		private string _fileDimensions;
		private string _fileSize;
		private bool _isRaw;
		private readonly IPluginManager _pluginManager;
		private IDAMImageModel _selectedImage;

		public WhiteBalanceIconTypeEnum WhiteBalanceIconType
		{
			get => _whiteBalanceIconType;
			private set => SetProperty(ref _whiteBalanceIconType, value);
		}

		public string FileName
		{
			get => _fileName;
			private set => SetProperty(ref _fileName, value);
		}

		public string FileDate
		{
			get => _fileDate;
			private set => SetProperty(ref _fileDate, value);
		}

		public string FileDimensions
		{
			get => _fileDimensions;
			private set => SetProperty(ref _fileDimensions, value);
		}

		public string FileSize
		{
			get => _fileSize;
			private set => SetProperty(ref _fileSize, value);
		}

		public string CameraFullName
		{
			get => _cameraFullName;
			private set => SetProperty(ref _cameraFullName, value);
		}

		public string LensFullName
		{
			get => _lensFullName;
			private set => SetProperty(ref _lensFullName, value);
		}

		public string ISO
		{
			get => _iso;
			private set => SetProperty(ref _iso, value);
		}

		public string Aperture
		{
			get => _aperture;
			private set => SetProperty(ref _aperture, value);
		}

		public string ExposureValue
		{
			get => _exposureValue;
			private set => SetProperty(ref _exposureValue, value);
		}

		public string FocalLength
		{
			get => _focalLength;
			private set => SetProperty(ref _focalLength, value);
		}

		public string ShutterSpeed
		{
			get => _shutterSpeed;
			private set => SetProperty(ref _shutterSpeed, value);
		}

		public int LightSource
		{
			get => _lightSource;
			private set => SetProperty(ref _lightSource, value);
		}

		public int MeteringMode
		{
			get => _meteringMode;
			private set => SetProperty(ref _meteringMode, value);
		}

		public bool ISOIsEmpty
		{
			get => _isoIsEmpty;
			set => SetProperty(ref _isoIsEmpty, value);
		}

		public bool ApertureIsEmpty
		{
			get => _apertureIsEmpty;
			set => SetProperty(ref _apertureIsEmpty, value);
		}

		public bool ExposureValueIsEmpty
		{
			get => _exposureValueIsEmpty;
			set => SetProperty(ref _exposureValueIsEmpty, value);
		}

		public bool FocalLengthIsEmpty
		{
			get => _focalLengthIsEmpty;
			set => SetProperty(ref _focalLengthIsEmpty, value);
		}

		public bool ShutterSpeedIsEmpty
		{
			get => _shutterSpeedIsEmpty;
			set => SetProperty(ref _shutterSpeedIsEmpty, value);
		}

		public bool IsRaw
		{
			get => _isRaw;
			set => SetProperty(ref _isRaw, value);
		}

		public IDAMImageModel SelectedImage
		{
			get => _selectedImage;
			private set => SetProperty(ref _selectedImage, value);
		}

		public ExifInfoViewModel(DAMStorage damStorage, IEventAggregator eventAggregator, IPluginManager pluginManager)
		{
			_damStorage = damStorage;
			_pluginManager = pluginManager;
			Init(eventAggregator);
		}

		/// <summary>
		/// Returns the input info string or the default value if the input is empty
		/// </summary>
		/// <param name="info">Input info</param>
		/// <param name="defaultText">Return value if the input string is empty</param>
		/// <returns>Input or defaut value</returns>
		private static string GetNotEmptyInfo(string info, string defaultText)
		{
			if (!string.IsNullOrEmpty(info))
			{
				return info;
			}

			return defaultText;
		}

		private void Init(IEventAggregator eventAggregator)
		{
			_infoModel = new InfoModel(eventAggregator);
			_infoModel.CurrentImageChanged += OnCurrentImageChanged;
			FillImageInfoProperties(SelectedImage);
		}

		private void OnCurrentImageChanged(IDAMImageModel imageModel)
		{
			if (_damStorage.SelectedModel == imageModel)
			{
				FillImageInfoProperties(imageModel);
			}
		}

		private void FillImageInfoProperties(IDAMImageModel imageModel)
		{
			SelectedImage = imageModel;
			SetIsAttributesEmpty(imageModel);
			FileName = GetFileName(imageModel);
			// The pattern gives day, abbreviated month, four-digit year and 24-hour time; with a
			// null image the date is left null.
			FileDate = imageModel?.ImageAttributesModel.GetImageDateTime("dd MMM yyyy, HH:mm:ss");
			// A 6000 by 4000 image gives "6000 x 4000"; no image gives "0 x 0".
			FileDimensions = $"{imageModel?.Width ?? 0} x {imageModel?.Height ?? 0}";
			FileSize = FileSizeHelper.ToString(imageModel?.Size ?? 0);
			var cameraName = imageModel?.ImageAttributesModel.CameraName.Trim();
			var cameraModel = imageModel?.ImageAttributesModel.CameraModel.Trim();

			var fullLensName = GetFullLensName(imageModel);
			LensFullName = fullLensName;
			var fullCameraName = GetFullName(cameraName, cameraModel);
			CameraFullName = fullLensName == null ? LensFullName : GetNotEmptyInfo(fullCameraName, _noCameraInfoText);

			ISO = GetISOAsString(imageModel);
			Aperture = GetApertureAsString(imageModel);
			ExposureValue = GetExposureValueAsString(imageModel);
			FocalLength = GetFocalLengthAsString(imageModel);
			ShutterSpeed = GetShutterSpeedAsString(imageModel);

			// The EXIF codes are kept as ints, and a missing image gives 0 for both.
			LightSource = imageModel?.ImageAttributesModel.WhiteBalance ?? 0;
			MeteringMode = imageModel?.ImageAttributesModel.MeteringMode ?? 0;
			IsRaw = imageModel?.IsRaw ?? false;
			WhiteBalanceIconType = imageModel is not null
				? imageModel.ImageAttributesModel.WhiteBalanceIconType
				: WhiteBalanceIconTypeEnum.UndefinedLightSource;
		}

		/// <summary>
		/// Joins the maker and the pretty name through GetFullName. If that is empty, it falls back
		/// to the focal range, used only when both ends are positive. For example, 24 and 70 give
		/// "Lens: 24 - 70 mm", 50 and 50 give "Lens: 50 mm", and a zero or missing end returns the
		/// empty or null name unchanged.
		/// </summary>
		private string GetFullLensName(IDAMImageModel imageModel)
		{
			var lensMaker = imageModel?.ImageAttributesModel.LensMaker.Trim();
			var lensName = imageModel?.ImageAttributesModel.LensPrettyName.Trim();
			var fullLensName = GetFullName(lensMaker, lensName);

			if (string.IsNullOrEmpty(fullLensName))
			{
				var minFocalLength = imageModel?.ImageAttributesModel.MinFocalLength;
				var maxFocalLength = imageModel?.ImageAttributesModel.MaxFocalLength;

				if (minFocalLength > 0f && maxFocalLength > 0f)
				{
					if (minFocalLength != maxFocalLength)
					{
						fullLensName = $"Lens: {minFocalLength} - {maxFocalLength} mm";
					}
					else
					{
						fullLensName = $"Lens: {minFocalLength} mm";
					}
				}
			}

			return fullLensName;
		}

		/// <summary>
		/// An empty first part returns the second one as it is, even when it is null. Otherwise
		/// both parts are split on spaces and Distinct drops repeated words in first-seen order, so
		/// "Maker" and "Maker X100" give "Maker X100". Any word repeated inside a single part is
		/// dropped as well.
		/// </summary>
		private string GetFullName(string firstName, string secondName)
		{
			if (string.IsNullOrEmpty(firstName))
			{
				return secondName;
			}

			var uniqueWords = (firstName + ' ' + secondName).Split(' ').Distinct();
			return string.Join(' ', uniqueWords);
		}

		private string GetFileName(IDAMImageModel imageModel)
		{
			if (imageModel != null)
			{
				// In plugin mode, the plugin manager's original image name is shown instead of the
				// model's file name.
				return _pluginManager.IsPluginMode
					? _pluginManager.OriginalImageName
					: imageModel?.GetFileName();
			}

			return TranslatorExtension.Translate("No Image Selected");
		}

		/// <summary>
		/// Zero or negative values count as empty, and exposure counts as empty at -999f or NaN.
		/// With a null image the lifted comparisons such as null &lt;= 0f are false, so only
		/// ExposureValueIsEmpty is true and the other strings show zeros, for example "ISO 0".
		/// </summary>
		private void SetIsAttributesEmpty(IDAMImageModel imageModel)
		{
			ISOIsEmpty = imageModel?.ImageAttributesModel.ISO <= 0f;
			ApertureIsEmpty = imageModel?.ImageAttributesModel.Aperture <= 0f;
			ExposureValueIsEmpty = imageModel is null || imageModel.ImageAttributesModel.ExposureValue == -999f
								   || float.IsNaN(imageModel.ImageAttributesModel.ExposureValue);
			FocalLengthIsEmpty = imageModel?.ImageAttributesModel.FocalLength <= 0f;
			ShutterSpeedIsEmpty = imageModel?.ImageAttributesModel.ShutterSpeed <= 0f;
		}

		private string GetISOAsString(IDAMImageModel imageModel)
		{
			var isoValue = ISOIsEmpty ? "-" : $"{imageModel?.ImageAttributesModel.ISO ?? 0}";
			return "ISO " + isoValue;
		}

		private string GetApertureAsString(IDAMImageModel imageModel)
		{
			var apertureValue = imageModel?.ImageAttributesModel.Aperture ?? 0f;
			// The 0.## pattern drops trailing zeros and keeps at most two decimals, so 2.8 gives
			// "ƒ/2.8" and 4 gives "ƒ/4"; an empty value gives "ƒ/ -" with a space.
			var value = ApertureIsEmpty ? " -" : $"{apertureValue:0.##}";
			return "ƒ/" + value;
		}

		private string GetExposureValueAsString(IDAMImageModel imageModel)
		{
			var exposureValue = ExposureValueIsEmpty
				? "-"
				: $"{Math.Round(imageModel?.ImageAttributesModel.ExposureValue ?? 0f, 1)}";

			return exposureValue + " EV";
		}

		private string GetFocalLengthAsString(IDAMImageModel imageModel)
		{
			var focalLengthValue = imageModel?.ImageAttributesModel.FocalLength ?? 0f;
			// 35 gives "35mm" and 35.5 gives "35.5mm".
			var value = FocalLengthIsEmpty ? "-" : $"{focalLengthValue:0.##}";
			return value + "mm";
		}

		private string GetShutterSpeedAsString(IDAMImageModel imageModel)
		{
			var shutterSpeedFloat = imageModel?.ImageAttributesModel.ShutterSpeed;
			var shutterSpeedString = ShutterSpeedIsEmpty
				? "-"
				: ValueConverterHelper.ConvertDoubleToFractionString(shutterSpeedFloat ?? 0f);
			return shutterSpeedString + "s";
		}
	}
}
