/*
 * Backs the zoom drop-down: a fixed list of zoom presets, the selected preset, and the percentage
 * text shown beside it. Zoom is not applied here; the commands raise ZoomIn, ZoomOut or Zoom for a
 * subscriber. The can-execute methods combine a check of the current module with the optional
 * IsCanZoomIn and IsCanZoomOut predicates. When the view's scale changes, ZoomScaleChanged selects
 * the matching preset and updates the text, while the fit-to-screen preset takes its scale from
 * SetFitToScreenValue.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.UI;
using Common.UI.Interfaces;
using FenteNo.UI.DataModels;
using FenteNo.UI.Interfaces;

namespace FenteNo.UI.ViewModels
{
    public class ZoomMenuValuesViewModel : ObservableItem, IZoomMenuViewModel
    {
        public event Action ZoomIn;
        public event Action ZoomOut;
        public event Action<double> Zoom;
        /// <summary>
        /// Both predicates are optional, and a null one is treated as allowing the step.
        /// </summary>
        public Func<bool> IsCanZoomIn;
        public Func<bool> IsCanZoomOut;

        private ObservableCollection<ZoomMenuItem> _zoomMenuItemsList;
        private ZoomMenuItem _zoomMenuItemSelected;
        public string ToolTipText => TranslatorExtension.Translate("Zoom");
        /// <summary>
        /// This string is both the label and the lookup key for the fit-to-screen preset. Init,
        /// SetFitToScreenValue and IsFitToScreen all find that item by this Name.
        /// </summary>
        private readonly string _fitToScreen = TranslatorExtension.Translate("Fit to Screen");

        public ObservableCollection<ZoomMenuItem> ZoomMenuItemsList
        {
            get => _zoomMenuItemsList;
            set => SetProperty(ref _zoomMenuItemsList, value);
        }

        public ZoomMenuItem ZoomMenuItemSelected
        {
            get => _zoomMenuItemSelected;
            set => SetProperty(ref _zoomMenuItemSelected, value);
        }

        private string _zoomValueStr;

        public string ZoomValueStr
        {
            get => _zoomValueStr;
            set => SetProperty(ref _zoomValueStr, value);
        }

        //Chek that user set value but not System
        public bool _isUserSetValue;
        public bool IsUserSetValue => _isUserSetValue;

        /// <summary>
        /// The text reads "0%" until the first scale change.
        /// </summary>
        public ZoomMenuValuesViewModel()
        {
            Init();
            SetZoomValueStr(0);
        }


        /// <summary>
        /// Presets are matched by scale value, so fit-to-screen can match only after
        /// SetFitToScreenValue has run, because NaN equals nothing. A value with no preset, such as
        /// 0.75, clears the selection. The flag stays false while the selection changes, so
        /// handlers can tell the change came from the system.
        /// </summary>
        public void ZoomScaleChanged(double value)
        {
            _isUserSetValue = false;
            var zoomMenuItemsFiltered = ZoomMenuItemsList.FirstOrDefault(x => x.Value == value);
            if (zoomMenuItemsFiltered != null)
            {
                // The item is looked up again by name, which returns the first item carrying that
                // name.
                var item = ZoomMenuItemsList.FirstOrDefault(x => x.Name == zoomMenuItemsFiltered.Name);

                if (ZoomMenuItemSelected != item)
                {
                    ZoomMenuItemSelected = item;
                }
            }
            else
            {
                ZoomMenuItemSelected = null;
            }

            SetZoomValueStr(value);
            _isUserSetValue = true;
        }

        public void SetFitToScreenValue(double value)
        {
            var zoomMenuItemsFiltered = ZoomMenuItemsList.FirstOrDefault(x => x.Name == _fitToScreen);
            if (zoomMenuItemsFiltered != null)
            {
                zoomMenuItemsFiltered.Value = value;
            }
        }

        /// <summary>
        /// Presets are stored as fractions: AddValue(list, 25) adds an item named "25%" with Value
        /// 0.25. The fit-to-screen item starts at NaN.
        /// </summary>
        private void Init()
        {
            List<ZoomMenuItem> list = new List<ZoomMenuItem>();
            AddValue(list, _fitToScreen);
            AddSeparator(list);
            AddValue(list, 25);
            AddValue(list, 50);
            AddValue(list, 100);
            AddValue(list, 200);
            AddValue(list, 300);
            AddValue(list, 600);
            AddValue(list, 1200);
            ZoomMenuItemsList = new ObservableCollection<ZoomMenuItem>(list);
            _isUserSetValue = true;
        }

        /// <summary>
        /// The scale arrives as a fraction and is truncated, not rounded: 0.5 gives "50%" and
        /// 0.3339 gives "33%".
        /// </summary>
        private void SetZoomValueStr(double value)
        {
            ZoomValueStr = $"{(int)(value * 100)}%";
        }

        private static void AddSeparator(List<ZoomMenuItem> list)
        {
            list.Add(new ZoomMenuItem());
        }

        private static void AddValue(List<ZoomMenuItem> list, double value)
        {
            list.Add(new ZoomMenuItem() { Name = $@"{Convert.ToInt32(value)}%", Value = value / 100 });
        }

        private static void AddValue(List<ZoomMenuItem> list, string value)
        {
            list.Add(new ZoomMenuItem() { Name = value, Value = Double.NaN });
        }


        #region IZoomMenuViewModel

        public void ZoomOutCommandExecute()
        {
            ZoomOut?.Invoke();
        }

        public void ZoomInCommandExecute()
        {
            ZoomIn?.Invoke();
        }

        /// <summary>
        /// Does nothing when no preset is selected. Choosing fit-to-screen before its value is set
        /// raises Zoom with NaN.
        /// </summary>
        public void ZoomCommandExecute()
        {
            if (ZoomMenuItemSelected != null)
                Zoom?.Invoke(ZoomMenuItemSelected.Value);
        }

        /// <summary>
        /// Zoom is disabled in the listed modules and allowed in every other module, including any
        /// not named here.
        /// </summary>
        public bool ZoomCommandCanExecute()
        {
            switch (NavigationManager.Instance.GetCurrentModule())
            {
                case NavigationToViewEnum.Open:
                case NavigationToViewEnum.DAM:
                case NavigationToViewEnum.AR:
                case NavigationToViewEnum.AIEduCenterContentPage:
                case NavigationToViewEnum.ShareOutIntl:
                case NavigationToViewEnum.Print:
                case NavigationToViewEnum.ImageEditorColorPalette:
                case NavigationToViewEnum.Account:
                case NavigationToViewEnum.ExportMessage:
                case NavigationToViewEnum.Video:
                case NavigationToViewEnum.ErrorDAM:
                case NavigationToViewEnum.Settings:
                    return false;
            }

            return true;
        }

        public bool ZoomOutCommandCanExecute()
        {
            return ZoomCommandCanExecute() && (IsCanZoomOut == null || IsCanZoomOut.Invoke());
        }

        public bool ZoomInCommandCanExecute()
        {
            return ZoomCommandCanExecute() && (IsCanZoomIn == null || IsCanZoomIn.Invoke());
        }

        /// <summary>
        /// Returns false if the fit-to-screen value has not been set yet, since NaN compares
        /// unequal. It also returns false if that item is missing, since the lookup then yields
        /// null.
        /// </summary>
        public bool IsFitToScreen(double value)
        {
            double? valueFit = ZoomMenuItemsList.FirstOrDefault(x => x.Name == _fitToScreen)?.Value;
            return value == valueFit;
        }

        #endregion
    }
}
