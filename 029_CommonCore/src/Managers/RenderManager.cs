// Stand-in for the view's renderer (not rebuilt here), written from the callers in
// 017_FenteNoCore: it draws nothing.
using System;
using System.Threading;
using Common.Core.Interfaces;
using Common.Core.Models.Image;

namespace Common.Core.Managers
{
    /// <summary>
    /// Keeps the image that is set up for showing, and tells of its state, where it has one, when it
    /// is set up.
    /// </summary>
    public class RenderManager : IRenderManager
    {
        private IImageStorage _imageStorage;

        public IImageState ImageState => _imageStorage?.ImageState;

        public event Action<ImageStateInfo> ImageStateInfoChanged;

        public void ClearRender()
        {
            _imageStorage = null;
        }

        public void SetupRender(IImageStorage imageStorage, IFlipRotateImageService flipRotateImageService, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            _imageStorage = imageStorage;
            if (ImageState?.ImageStateInfo is { } imageStateInfo)
            {
                ImageStateInfoChanged?.Invoke(imageStateInfo);
            }
        }
    }
}
