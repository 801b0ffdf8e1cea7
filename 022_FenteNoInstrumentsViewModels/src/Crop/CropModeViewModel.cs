/*
 * Presents the crop aspect choices and turns a user's choice into a crop-mode request, while
 * keeping the displayed mode in step with what the crop component reports back. A selection flows
 * from CropModeCommand through SetCropMode to CropModeModel, which raises the request on the
 * shared CropImageModel. The confirmed mode comes back through CropModeModel's CropModeChanged
 * callback, which updates CropMode and notifies listeners. Custom first opens a modal dialog,
 * bound to this view model, to collect a width and height ratio. Rotation is enabled only once the
 * crop control reports it is loaded, and the same rotate action is also registered with the shared
 * command mediator.
 */
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Prism.Commands;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.Filters;
using FenteNo.Filters.ViewModels.Base;
using FenteNo.Instruments.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using Common.Crop.Models;
using Common.Crop.Views;
using Common.Infrastructure.Events.CropEvents;

namespace FenteNo.Instruments.ViewModels.Crop
{
    public class CropModeViewModel : BaseFilterItem
    {
        #region Fields

        private readonly IHintExecutor _hintExecutor;

        private List<CropModeEnum> _cropModesList;

        private double _cropRatioWidth;
        private double _cropRatioHeight;

        /// <summary>
        /// Last confirmed mode; the selection falls back to it when the Custom dialog is cancelled.
        /// </summary>
        private CropModeEnum _cropModePrevious;
        private CropModeEnum _cropMode;
        private bool _isLockCropSize;

        /// <summary>
        /// True only while CropMode raises its change notification, so CropModeCommandExecute
        /// ignores any command that arrives during a programmatic change.
        /// </summary>
        private bool _isCropModeAutoChange;
        private CropModeModel _model;
        const string _caption = "Aspect: ";

        #endregion

        #region Properties

        public event Action CropModeValueChanged;

        private DelegateCommand<CropModeEnum?> _cropModeCommand;
        private DelegateCommand _rotateCropCommand;
        private bool _isCropControlLoaded;

        public bool IsCropControlLoaded
        {
            get => _isCropControlLoaded;
            set => SetProperty(ref _isCropControlLoaded, value);
        }

        public string Caption { get; private set; }

        public List<CropModeEnum> CropModesList { get { return _cropModesList; } }

        public CropModeEnum CropMode
        {
            get => _cropMode;
            set
            {
                if (_cropMode != value)
                {
                    _cropMode = value;
                    // Any CropModeCommand call made while this notification runs is ignored, so a
                    // programmatic change does not loop back into SetCropMode.
                    _isCropModeAutoChange = true;
                    RaisePropertyChanged();
                    _isCropModeAutoChange = false;
                    // Every mode except Free locks the crop proportions; for example, Square gives
                    // true and Free gives false.
                    IsLockCropSize = CropMode != CropModeEnum.Free;
                }
            }
        }

        public bool IsLockCropSize
        {
            get => _isLockCropSize;
            set => SetProperty(ref _isLockCropSize, value, nameof(IsLockCropSize));
        }

        public double CropRatioWidth
        {
            get => _cropRatioWidth;
            set => SetProperty(ref _cropRatioWidth, value);
        }

        public double CropRatioHeight
        {
            get => _cropRatioHeight;
            set => SetProperty(ref _cropRatioHeight, value);
        }

        public DelegateCommand<CropModeEnum?> CropModeCommand
        {
            get => _cropModeCommand ?? (_cropModeCommand = new DelegateCommand<CropModeEnum?>(CropModeCommandExecute));
        }

        public DelegateCommand RotateCropCommand
        {
            get => _rotateCropCommand ?? (_rotateCropCommand = new DelegateCommand(RotateCropCommandExecute, RotateCropCommandCanExecute));
        }

        #endregion

        #region Initialization

        public CropModeViewModel(CropImageModel cropImageModel, IHintExecutor hintExecutor)
        {
            _hintExecutor = hintExecutor;

            _model = new CropModeModel(cropImageModel);
            _model.CropModeChanged = CropModeChanged;

            // Starts on Original and records it as the fallback before the user makes any choice.
            CropMode = CropModeEnum.Original;
            _cropModePrevious = CropMode;
            _cropModesList = new List<CropModeEnum> { CropModeEnum.Free, CropModeEnum.Original, CropModeEnum.Square, CropModeEnum.FourToThree,
                                                      CropModeEnum.ThreeToTwo, CropModeEnum.SixteenToTen, CropModeEnum.SixteenToNine, CropModeEnum.Custom };

            Caption = _caption.Translate();

            var ICommonCommandMediatorContainer = CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>();
            cropImageModel.CropControlLoaded += OnCropControlLoaded;
            // Routes the mediator's aspect-rotate action straight to the model rotate, without
            // going through RotateCropCommand's CanExecute check.
            ICommonCommandMediatorContainer.ModesCommands.CropAspectRotate.ActionExecute = this.RotateCropCommandExecute;
        }

        #endregion

        #region Methods

        void OnCropControlLoaded(bool isLoaded)
        {
            IsCropControlLoaded = isLoaded;
            // Re-queries RotateCropCommand so its enabled state follows the control's load state.
            RotateCropCommand.RaiseCanExecuteChanged();
        }

        private void CropModeCommandExecute(CropModeEnum? cropMode)
        {
            // Drops commands raised during a programmatic CropMode change and null parameters;
            // user requests pass isSilent false so that Custom shows its dialog.
            if (_isCropModeAutoChange || cropMode == null)
                return;

            SetCropMode(cropMode.Value, false);
        }

        private void SetCropMode(CropModeEnum cropMode, bool isSilent = true)
        {
            // Re-selecting the current mode does nothing, except Custom, which reopens the dialog
            // so new ratios can be entered.
            if (cropMode == CropMode && cropMode != CropModeEnum.Custom)
                return;

            // NaN ratios are sent with every mode except a Custom one confirmed in the dialog,
            // including a silent Custom request.
            double cropRatioWidth = double.NaN;
            double cropRatioHeight = double.NaN;

            if (cropMode == CropModeEnum.Custom && !isSilent)
            {
                var window = new CropCustomAspectView();
                window.DataContext = this;
                window.Owner = Application.Current.MainWindow;

                // The dialog edits CropRatioWidth and CropRatioHeight through its DataContext; a
                // null or false result counts as cancel and restores the previous mode.
                var showDialogResult = window.ShowDialog();
                if (showDialogResult == null || showDialogResult.Value == false)
                {
                    CropMode = _cropModePrevious;
                    return;
                }

                cropRatioWidth = CropRatioWidth;
                cropRatioHeight = CropRatioHeight;
            }

            // CropMode is not assigned here; it changes only when the crop component answers
            // through CropModeChanged.
            var cropModeModel = new CropMode(cropMode, cropRatioWidth, cropRatioHeight);
            _model.CropModeChanging(cropModeModel);
            _hintExecutor.InstrumentChanged(Common.Infrastructure.Enums.FilterType.Crop);
        }

        private bool RotateCropCommandCanExecute() => _isCropControlLoaded;

        private void RotateCropCommandExecute()
        {
            _model.RotateCrop();
        }

        /// <summary>
        /// Applies a mode confirmed by the crop component: it updates the bound value, makes it the
        /// new cancel fallback, then raises CropModeValueChanged.
        /// </summary>
        private void CropModeChanged(CropMode cropMode)
        {
            CropMode = cropMode.Mode;
            _cropModePrevious = CropMode;
            CropModeValueChanged?.Invoke();
        }
        #endregion
    }
}
