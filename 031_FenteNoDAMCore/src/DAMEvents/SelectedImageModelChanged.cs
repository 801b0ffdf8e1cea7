using FenteNo.DAM.Core.DataModels;
using Prism.Events;

namespace FenteNo.DAM.Core.DAMEvents
{
    /// <summary>
    /// Published when the selected image of the photo manager changes.
    /// </summary>
    public class SelectedImageModelChanged : PubSubEvent<SelectedImageChangedParameters>
    {
    }
}
