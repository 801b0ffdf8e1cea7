using Common.ImageProcessing.Primitives;

namespace Common.Infrastructure.Events.EventArgs
{
    /// <summary>
    /// A rendered image (or a tile of it) of one image of the catalog, with the image to compare
    /// it with while split compare is on.
    /// </summary>
    public class RenderImageArgs
    {
        public RenderImageArgs(string imageModelGuid, ICommonImageInfo miplImage, ICommonImageInfo miplImageCompare)
        {
            ImageModelGuid = imageModelGuid;
            MiplImage = miplImage;
            MiplImageCompare = miplImageCompare;
        }

        public string ImageModelGuid { get; }

        public ICommonImageInfo MiplImage { get; }

        public ICommonImageInfo MiplImageCompare { get; }
    }
}
