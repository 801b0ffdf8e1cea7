using Common.UI.Interfaces;
using Prism.Events;

namespace Common.UI.Popups.PopupEvents
{
    /// <summary>
    /// Published with the popup that opened, or with null when the open popup closed.
    /// </summary>
    public class PopupEnableChangedEvent : PubSubEvent<IEffectPopupControl>
    {
    }
}
