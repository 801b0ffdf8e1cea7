/*
 * Single-member enum naming the overlays button type.
 */
namespace TalleLin.UI.ViewModels.RightPanel.Overlays.Button
{
    public enum OverlayButtonType
    {
        Overlays
    }
}
