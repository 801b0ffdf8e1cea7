using System.Collections.Generic;
using FenteNo.DAM.Core.Models;
using Prism.Events;

namespace FenteNo.DAM.Core.DAMEvents
{
    /// <summary>
    /// Published with the images the gallery no longer shows.
    /// </summary>
    public class GalleryImagesRemoved : PubSubEvent<IReadOnlyCollection<IDAMImageModel>>
    {
    }
}
