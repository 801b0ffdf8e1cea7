/*
 * Prism pub-sub event; subscribers receive the WPF KeyEventArgs passed at publishing.
 */
using System.Windows.Input;
using Prism.Events;

namespace Common.UI.Events.KeyDownEvents
{
    public class AltKeyUpEvent : PubSubEvent<KeyEventArgs>
    {
    }
}
