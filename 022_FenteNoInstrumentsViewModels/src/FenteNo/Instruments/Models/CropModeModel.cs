/*
 * Connects the crop mode view model to the crop component. Requests go out through CropImageModel,
 * and confirmed modes come back through the application-wide CropModeChangedEvent and are
 * forwarded to the CropModeChanged callback.
 */
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Logics;
using Prism.Events;
using System;
using Common.Crop.Models;
using Common.Infrastructure.Events.CropEvents;

namespace FenteNo.Instruments.Models
{
    public class CropModeModel
    {
        #region Fields

        private readonly CropImageModel _cropImageModel;
        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Set by the owner after construction; events arriving before then are dropped by the null
        /// check.
        /// </summary>
        public Action<CropMode> CropModeChanged;

        #endregion

        #region Initialization

        public CropModeModel(CropImageModel cropImageModel)
        {
            _cropImageModel = cropImageModel;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        #endregion

        #region Methods

        public void CropModeChanging(CropMode cropMode)
        {
            _cropImageModel.RaiseCropModeChangingEvent(cropMode);
        }

        public void RotateCrop()
        {
            _cropImageModel.RaiseRotateCrop();
        }

        private void Init()
        {
            // ThreadOption.UIThread makes Prism deliver the event on the UI thread, so the
            // callback can update bound properties.
            _eventAggregator.GetEvent<CropModeChangedEvent>().Subscribe(OnCropModeChangedEvent, ThreadOption.UIThread);
        }

        private void OnCropModeChangedEvent(CropMode cropMode)
        {
            CropModeChanged?.Invoke(cropMode);
        }
        #endregion
    }
}
