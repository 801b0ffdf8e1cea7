using System.Threading;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Loads an image file into the edited image as a new layer.
    /// </summary>
    public interface ITextureLoader
    {
        void LoadImage(IImageReaderWrapper imageReader, string filePath, bool isAddLayer, bool isSelectLayer, CancellationToken cancellationToken);
    }
}
