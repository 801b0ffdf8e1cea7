using FenteNo.DAM.Core.EventArgs;
using Prism.Events;

namespace FenteNo.DAM.Core.DAMEvents
{
    /// <summary>
    /// Published when the gallery's images are updated.
    /// </summary>
    public class GalleryImagesAdded : PubSubEvent<ImagesUpdatedArgs>
    {
    }
}
