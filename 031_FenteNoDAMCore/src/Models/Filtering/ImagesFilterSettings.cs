using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Core.Models.Filtering
{
    /// <summary>
    /// Which images of a node are shown: by their attributes and, for raw and JPEG pairs, which
    /// side of a pair.
    /// </summary>
    public class ImagesFilterSettings
    {
        public FilterTypeEnum AttributesFilter { get; set; } = FilterTypeEnum.AllPhotos;

        public RawJpgPairDisplayOptions RawJpgFilter { get; set; } = RawJpgPairDisplayOptions.Both;
    }
}
