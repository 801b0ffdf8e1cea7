using FenteNo.DAM.Core.Models;
using Prism.Events;

namespace FenteNo.DAM.Core.DAMEvents
{
    /// <summary>
    /// Published with an image whose information (attributes, size) was updated.
    /// </summary>
    public class SelectedImageModelUpdated : PubSubEvent<IDAMImageModel>
    {
    }
}
