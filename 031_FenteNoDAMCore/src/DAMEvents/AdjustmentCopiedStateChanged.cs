using Prism.Events;

namespace FenteNo.DAM.Core.DAMEvents
{
    /// <summary>
    /// Published when adjustments were copied, or the copy was dropped, so that pasting is
    /// offered or not.
    /// </summary>
    public class AdjustmentCopiedStateChanged : PubSubEvent
    {
    }
}
