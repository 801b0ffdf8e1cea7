/*
 * What happened to a studio light spot; None is the zero value.
 */
namespace Common.Infrastructure.Enums
{
    public enum StudioLightSpotActions
    {
        None,
        Added,
        Removed,
        Hided,
        Showed,
        Changed,
        Selected,
        MoveStarted,
        Moved,
        MoveFinished
    }
}
