using CyraTo;

namespace Common.Core.DataModels
{
    /// <summary>
    /// What the image reader answered for a file: its code, and the image when the code is IR_OK.
    /// </summary>
    public class OpenImageResult
    {
        public OpenImageResult(MiplReaderErrorCode loadResult, IMiplImage image)
        {
            LoadResult = loadResult;
            Image = image;
        }

        public MiplReaderErrorCode LoadResult { get; }

        public IMiplImage Image { get; }
    }
}
