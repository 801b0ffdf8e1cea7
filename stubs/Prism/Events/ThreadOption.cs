// Stand-in for Prism's ThreadOption (Prism.Events), written from the callers.
namespace Prism.Events;

/// <summary>
/// The thread on which a subscriber receives a published event.
/// </summary>
public enum ThreadOption
{
    PublisherThread,
    UIThread,
    BackgroundThread,
}
