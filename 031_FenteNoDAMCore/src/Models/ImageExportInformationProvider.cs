using Common.Core.Interfaces;
using Common.ImageProcessing.Primitives;

namespace FenteNo.DAM.Core.Models
{
    /// <summary>
    /// What the export knows of a catalog image: its file, its size, its orientation and its
    /// rating, as its catalog record keeps them.
    /// </summary>
    public class ImageExportInformationProvider : IExportInformationProvider
    {
        private readonly IDAMImageModel _image;

        public ImageExportInformationProvider(IDAMImageModel image)
        {
            _image = image;
        }

        public string OriginalImageGuid => _image.Guid;

        public string OriginalImagePath => _image.GetImagePath();

        public string ExportFileName => _image.GetFileName();

        public int OriginalImageWidth => _image.DBImage?.Width ?? 0;

        public int OriginalImageHeight => _image.DBImage?.Height ?? 0;

        public ImageOrientationEnum FlipRotateInfo => _image.DBImage?.Orientation ?? ImageOrientationEnum.TopLeftSide;

        public int Rating => _image.Rating;

        public void Dispose()
        {
        }
    }
}
