using System;
using System.Threading;
using Common.Core.Models.Image;

namespace Common.Core.Interfaces
{
    public interface IRenderManager
    {
        void ClearRender();
        void SetupRender(IImageStorage imageStorage, IFlipRotateImageService flipRotateImageService, CancellationToken cancellationToken);
        IImageState ImageState { get; }
        event Action<ImageStateInfo> ImageStateInfoChanged;
    }
}
