using System;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Events.UIEvents;
using Prism.Events;

namespace Common.GLImageView.Models
{
    /// <summary>
    /// Tells whether the image is being processed: from a ShowProgress until the HideProgress
    /// that follows it. ImageProcessingStateChanged is raised only when the state changes.
    /// </summary>
    public class ProcessingStateModel
    {
        private bool _isProcessing;

        public event Action<bool> ImageProcessingStateChanged;

        public bool IsProcessing => _isProcessing;

        public ProcessingStateModel(IEventAggregator eventAggregator)
        {
            eventAggregator.GetEvent<ShowProgress>().Subscribe(OnShowProgress, ThreadOption.UIThread);
            eventAggregator.GetEvent<HideProgress>().Subscribe(OnHideProgress, ThreadOption.UIThread);
        }

        private void OnShowProgress(ProgressInfo progressInfo) => SetProcessing(true);

        private void OnHideProgress() => SetProcessing(false);

        private void SetProcessing(bool isProcessing)
        {
            if (_isProcessing != isProcessing)
            {
                _isProcessing = isProcessing;
                ImageProcessingStateChanged?.Invoke(isProcessing);
            }
        }
    }
}
