using Prism.Events;

namespace Common.UI.Popups.PopupEvents
{
    /// <summary>
    /// Published with whether the share popup is to be shown.
    /// </summary>
    public class PopupShareExecuteEvent : PubSubEvent<bool>
    {
    }
}
