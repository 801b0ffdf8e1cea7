using Prism.Events;

namespace FenteNo.DAM.Core.DAMEvents
{
    /// <summary>
    /// Published when the adjustments of the image are reset.
    /// </summary>
    public class AdjustmentReset : PubSubEvent
    {
    }
}
