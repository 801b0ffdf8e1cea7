/*
 * Overlay origins; XMembership is 0, the default of an unset OverlayType.
 */
namespace TalleLin.Core.Overlays.Models;

public enum OverlayType
{
    XMembership,
    Purchased,
    User,
    Free
}
