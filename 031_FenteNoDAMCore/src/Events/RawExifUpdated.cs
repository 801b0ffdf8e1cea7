using Prism.Events;

namespace FenteNo.DAM.Core.Events
{
    /// <summary>
    /// Published when the raw images' EXIF data has been read, which sorting by it needs.
    /// </summary>
    public class RawExifUpdated : PubSubEvent
    {
    }
}
