using FenteNo.DAM.Core.Enums;
using Prism.Events;

namespace FenteNo.DAM.Core.DAMEvents
{
    /// <summary>
    /// Published with the gallery's new tile size.
    /// </summary>
    public class PreferredItemHeightChanged : PubSubEvent<PreferredItemHeightEnum>
    {
    }
}
