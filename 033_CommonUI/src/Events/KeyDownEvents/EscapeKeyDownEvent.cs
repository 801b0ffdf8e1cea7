/*
 * Prism pub-sub event that hands its subscribers a WPF KeyEventArgs payload.
 */
using System.Windows.Input;
using Prism.Events;

namespace Common.UI.Events.KeyDownEvents
{
    public class EscapeKeyDownEvent : PubSubEvent<KeyEventArgs>
    {
    }
}
