using System.Threading;

namespace Common.Core.Interfaces
{
    public interface IRenderManager
    {
        void ClearRender();
        void SetupRender(IImageStorage imageStorage, IFlipRotateImageService flipRotateImageService, CancellationToken cancellationToken);
    }
}
