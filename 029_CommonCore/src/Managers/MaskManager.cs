using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces.Filters;

namespace Common.Core.Managers
{
    /// <summary>
    /// The mask of the current edit of the image being edited: filled, inverted, cleared, shown,
    /// or copied and pasted onto another edit. With no image open, nothing happens.
    /// </summary>
    public class MaskManager : IMaskManager
    {
        private readonly IImageComposerStorage _composerStorage;
        private bool _isMaskCopied;

        public MaskManager(IImageComposerStorage composerStorage)
        {
            _composerStorage = composerStorage;
        }

        private IImageComposer Composer => _composerStorage.CurrentImageComposer;

        public void FillMask() => Composer?.FillMask();

        public void InvertMask() => Composer?.InvertMask();

        public void ClearMask() => Composer?.ClearMask();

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
                Composer.PasteMask();
            }
        }

        /// <summary>
        /// True once a mask was copied, while an image is open.
        /// </summary>
        public bool CanPasteMask() => _isMaskCopied && Composer != null;

        public void SetShowMask(bool isShow) => Composer?.SetShowMask(isShow);
    }
}
