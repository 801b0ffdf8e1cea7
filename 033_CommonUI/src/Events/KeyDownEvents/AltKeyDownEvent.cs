/*
 * Prism pub-sub event whose payload is the WPF KeyEventArgs it is published with.
 */
using System.Windows.Input;
using Prism.Events;

namespace Common.UI.Events.KeyDownEvents
{
    public class AltKeyDownEvent : PubSubEvent<KeyEventArgs>
    {
    }
}
