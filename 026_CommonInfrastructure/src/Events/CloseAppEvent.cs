using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Published when the main window has closed and the program is about to shut down.
    /// </summary>
    public class CloseAppEvent : PubSubEvent
    {
    }
}
