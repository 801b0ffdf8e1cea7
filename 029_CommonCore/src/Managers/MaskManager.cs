using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces.Filters;
using Common.Core.Events.DocumentEvents;
using Prism.Events;

namespace Common.Core.Managers
{
    /// <summary>
    /// The mask of the current edit of the image being edited: filled, inverted, cleared, shown,
    /// or copied and pasted onto another edit. With no image open, nothing happens. Each change is
    /// published, and a clearing also as such.
    /// </summary>
    public class MaskManager : IMaskManager
    {
        private readonly IImageComposerStorage _composerStorage;
        private readonly IEventAggregator _eventAggregator;
        private bool _isMaskCopied;

        public MaskManager(IImageComposerStorage composerStorage, IEventAggregator eventAggregator)
        {
            _composerStorage = composerStorage;
            _eventAggregator = eventAggregator;
        }

        private IImageComposer Composer => _composerStorage.CurrentImageComposer;

        public void FillMask() => ChangeMask(composer => composer.FillMask());

        public void InvertMask() => ChangeMask(composer => composer.InvertMask());

        public void ClearMask()
        {
            if (ChangeMask(composer => composer.ClearMask()))
            {
                _eventAggregator.GetEvent<MaskCleared>().Publish();
            }
        }

        public void CopyMask()
        {
            IImageComposer composer = Composer;
            if (composer != null)
            {
                composer.CopyMask();
                _isMaskCopied = true;
            }
        }

        public void PasteMask()
        {
            if (CanPasteMask())
            {
                ChangeMask(composer => composer.PasteMask());
            }
        }

        /// <summary>
        /// True once a mask was copied, while an image is open.
        /// </summary>
        public bool CanPasteMask() => _isMaskCopied && Composer != null;

        public void SetShowMask(bool isShow) => Composer?.SetShowMask(isShow);

        private bool ChangeMask(System.Action<IImageComposer> change)
        {
            IImageComposer composer = Composer;
            if (composer == null)
            {
                return false;
            }

            change(composer);
            _eventAggregator.GetEvent<MaskChanged>().Publish();
            return true;
        }
    }
}
