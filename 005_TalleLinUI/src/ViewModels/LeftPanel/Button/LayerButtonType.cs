/*
 * Single-member enum naming the layers button type.
 */
namespace TalleLin.UI.ViewModels.LeftPanel.Button
{
    public enum LayerButtonType
    {
        Layers
    }
}
