/*
 * Fills the info tab with readable file and shooting details for the current image.
 * OnCurrentImageChanged reads the image's attributes and sets each bound property through the
 * helpers below. Names are merged with duplicate words removed, a missing lens name falls back to
 * the focal range, and missing or invalid numeric fields become "-". A null image leaves the
 * previous values on screen.
 */
using System;
using System.Linq;
using Common.Core.Helpers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Localizer.Helpers;
using Common.Settings;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Models;
using FenteNo.Filters.DataModels.PanelItems;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;

namespace FenteNo.RightPanel.ViewModels.Tabs
{
    public class InfoTabViewModel : EditsViewModel
    {
        /// <summary>
        /// Supplies the file name shown in plugin mode.
        /// </summary>
        private readonly IPluginManager _pluginManager;
        private string _fileName;
        private string _fileDate;
        private string _fileTime;
        private string _cameraName;
        private string _lensName;
        private WhiteBalanceIconTypeEnum _whiteBalanceIconType;
        private string _fileDimensions;
        private string _fileSize;
        private bool _isRaw;
        private string _iso;
        private string _focalLength;
        private string _exposureValue;
        private string _aperture;
        private string _shutterSpeed;

        /// <summary>
        /// Both texts are translated once, when the view model is built.
        /// </summary>
        private readonly string _noCameraInfoText = TranslatorExtension.Translate("Camera: No Data");
        private readonly string _noLensInfoText = TranslatorExtension.Translate("Lens: No Data");

        public string FileName
        {
            get => _fileName;
            set
            {
                SetProperty(ref _fileName, value);
            }
        }

        public string FileDate
        {
            get => _fileDate;
            set
            {
                SetProperty(ref _fileDate, value);
            }
        }

        public string FileTime
        {
            get => _fileTime;
            set
            {
                SetProperty(ref _fileTime, value);
            }
        }

        public string CameraName
        {
            get => _cameraName;
            set
            {
                SetProperty(ref _cameraName, value);
            }
        }

        public string LensName
        {
            get => _lensName;
            set
            {
                SetProperty(ref _lensName, value);
            }
        }

        public WhiteBalanceIconTypeEnum WhiteBalanceIconType
        {
            get => _whiteBalanceIconType;
            set
            {
                SetProperty(ref _whiteBalanceIconType, value);
            }
        }

        public string FileDimensions
        {
            get => _fileDimensions;
            set
            {
                SetProperty(ref _fileDimensions, value);
            }
        }

        public string FileSize
        {
            get => _fileSize;
            set
            {
                SetProperty(ref _fileSize, value);
            }
        }

        public bool IsRaw
        {
            get => _isRaw;
            set
            {
                SetProperty(ref _isRaw, value);
            }
        }

        public string ISO
        {
            get => _iso;
            set
            {
                SetProperty(ref _iso, value);
            }
        }

        public string FocalLength
        {
            get => _focalLength;
            set
            {
                SetProperty(ref _focalLength, value);
            }
        }

        public string ExposureValue
        {
            get => _exposureValue;
            set
            {
                SetProperty(ref _exposureValue, value);
            }
        }

        public string Aperture
        {
            get => _aperture;
            set
            {
                SetProperty(ref _aperture, value);
            }
        }

        public string ShutterSpeed
        {
            get => _shutterSpeed;
            set
            {
                SetProperty(ref _shutterSpeed, value);
            }
        }

        public InfoTabViewModel(
            IButtonInfo buttonInfo,
            IFiltersFactory filtersFactory,
            IImageComposerStorage imageComposerStorage,
            IInstrumentCollapser collapser,
            IToolsFiltersTabStateReporter tabStateReporter,
            IDispatcher dispatcher,
            IFiltersAvailabilityProvider filtersAvailabilityProvider,
            IRightPanelNavigationModel rightPanelNavigationModel,
            IModeManager modeManager,
            IPluginHelper pluginHelper,
            IPluginManager pluginManager,
            EffectAnalyticsTracker effectAnalyticsTracker,
            ICommonSettings settings) : base(buttonInfo, filtersFactory, imageComposerStorage,
                collapser, tabStateReporter, dispatcher, filtersAvailabilityProvider,
                rightPanelNavigationModel, modeManager, pluginHelper, effectAnalyticsTracker, settings)
        {
            _pluginManager = pluginManager;
        }

        public void OnCurrentImageChanged(IDAMImageModel newImageModel)
        {
            // Returning early on null keeps the previous image's details on screen.
            if (newImageModel == null)
            {
                return;
            }

            FileName = GetFileName(newImageModel);
            // The custom format gives a two-digit day, the abbreviated month name and a four-digit
            // year. The time below uses a 24-hour clock with seconds.
            FileDate = newImageModel.ImageAttributesModel.GetImageDateTime("dd MMM yyyy");
            FileTime = newImageModel.ImageAttributesModel.GetImageDateTime("HH:mm:ss");

            // Trim is called directly, so these attributes must be non-null strings or this line
            // throws.
            string cameraMaker = newImageModel.ImageAttributesModel.CameraName.Trim();
            string cameraModel = newImageModel.ImageAttributesModel.CameraModel.Trim();
            string lensName = GetLensName(newImageModel);

            LensName = lensName;
            string cameraName = GetFullName(cameraMaker, cameraModel);
            // An empty maker and model give an empty full name, so the translated no-data text is
            // shown instead.
            CameraName = GetNotEmptyInfo(cameraName, _noCameraInfoText);

            WhiteBalanceIconType = newImageModel.ImageAttributesModel.WhiteBalanceIconType;
            // Width and height are joined with a multiplication sign: 6000 and 4000 give "6000 ×
            // 4000".
            FileDimensions = $"{newImageModel.Width} × {newImageModel.Height}";
            FileSize = FileSizeHelper.ToString(newImageModel.Size);
            IsRaw = newImageModel.IsRaw;
            ISO = GetISOAsString(newImageModel);
            FocalLength = GetFocalLengthAsString(newImageModel);
            ExposureValue = GetExposureValueAsString(newImageModel);
            Aperture = GetApertureAsString(newImageModel);
            ShutterSpeed = GetShutterSpeedAsString(newImageModel);
        }

        private string GetFileName(IDAMImageModel imageModel)
        {
            // In plugin mode the plugin manager's original image name replaces the model's file
            // name. A null model gets the translated placeholder.
            string fileName = imageModel != null ?
                 _pluginManager.IsPluginMode ? _pluginManager.OriginalImageName : imageModel.GetFileName() :
                 TranslatorExtension.Translate("No Image Selected");
            return fileName;
        }

        private string GetLensName(IDAMImageModel imageModel)
        {
            string lensName;
            // Trimming stops surrounding spaces from counting as part of the name.
            string lensMaker = imageModel.ImageAttributesModel.LensMaker.Trim();
            string lensPrettyName = imageModel.ImageAttributesModel.LensPrettyName.Trim();

            // Either part may be empty, and an empty result triggers the focal-range fallback
            // below.
            lensName = GetFullName(lensMaker, lensPrettyName);

            //если производителя и модели объектива нет в exif
            if (string.IsNullOrEmpty(lensName))
            {
                float minFocalLength = imageModel.ImageAttributesModel.MinFocalLength;
                float maxFocalLength = imageModel.ImageAttributesModel.MaxFocalLength;

                // Both limits must be positive. For example, 18 and 55 give "Lens: 18 - 55 mm", 50
                // and 50 give "Lens: 50 mm", and 0 in either gives the no-data text.
                if (minFocalLength > 0 && maxFocalLength > 0)
                {
                    if (minFocalLength != maxFocalLength)
                    {
                        lensName = $"Lens: {minFocalLength} - {maxFocalLength} mm";
                    }
                    else
                    {
                        lensName = $"Lens: {minFocalLength} mm";
                    }
                }
                else
                {
                    lensName = _noLensInfoText;
                }
            }

            return lensName;
        }

        private string GetFullName(string firstName, string secondName)
        {
            // With no first part, the second is returned as it is, even if it is empty.
            if (string.IsNullOrEmpty(firstName))
            {
                return secondName;
            }

            // Repeated words are dropped wherever they occur, keeping each word's first occurrence
            // in order. Maker "Foo" and model "Foo Z9" therefore give "Foo Z9" rather than "Foo
            // Foo Z9".
            var res = (firstName + " " + secondName).Split(" ").Distinct();
            return string.Join(" ", res);
        }

        private string GetNotEmptyInfo(string info, string defaultText)
        {
            if (!string.IsNullOrEmpty(info))
            {
                return info;
            }

            return defaultText;
        }

        private string GetISOAsString(IDAMImageModel imageModel)
        {
            // Because the test is negated, any value above zero is printed, while zero and
            // negative values give "-".
            if (!(imageModel.ImageAttributesModel.ISO <= 0))
            {
                return imageModel.ImageAttributesModel.ISO.ToString();
            }

            return "-";
        }

        private string GetFocalLengthAsString(IDAMImageModel imageModel)
        {
            if (!(imageModel.ImageAttributesModel.FocalLength <= 0))
            {
                // The "0.##" format keeps at most two decimals and drops trailing zeros: 50 gives
                // "50", 24.5 gives "24.5" and 35.678 gives "35.68".
                return $"{imageModel.ImageAttributesModel.FocalLength:0.##}";
            }

            return "-";
        }

        private string GetExposureValueAsString(IDAMImageModel imageModel)
        {
            // Both -999 and NaN count as having no exposure value.
            if (imageModel.ImageAttributesModel.ExposureValue != -999 &&
                !float.IsNaN(imageModel.ImageAttributesModel.ExposureValue))
            {
                // Rounded to one decimal with the default round-half-to-even rule, so 0.25 gives
                // 0.2 and -1.33 gives -1.3.
                return $"{Math.Round(imageModel.ImageAttributesModel.ExposureValue, 1)}";
            }

            return "-";
        }

        private string GetApertureAsString(IDAMImageModel imageModel)
        {
            if (!(imageModel.ImageAttributesModel.Aperture <= 0))
            {
                // The value is prefixed with the f-number sign and keeps at most two decimals: 2.8
                // gives "ƒ/2.8", 4 gives "ƒ/4" and 5.666 gives "ƒ/5.67".
                return $"ƒ/{imageModel.ImageAttributesModel.Aperture:0.##}";
            }

            return "-";
        }

        private string GetShutterSpeedAsString(IDAMImageModel imageModel)
        {
            if (!(imageModel.ImageAttributesModel.ShutterSpeed <= 0))
            {
                // The helper turns the exposure time into a fraction string, and "s" is appended.
                return $"{ValueConverterHelper.ConvertDoubleToFractionString(imageModel.ImageAttributesModel.ShutterSpeed)}s";
            }

            return "-";
        }
    }
}
