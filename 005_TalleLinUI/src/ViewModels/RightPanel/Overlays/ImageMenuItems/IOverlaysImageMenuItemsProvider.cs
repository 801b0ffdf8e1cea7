using System.Collections.Generic;
using Common.Core.Interfaces.Textures;
using Common.UI.Interfaces.MenuItems;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.ImageMenuItems
{
    /// <summary>
    /// The image's context menu for overlays.
    /// </summary>
    public interface IOverlaysImageMenuItemsProvider
    {
        IReadOnlyCollection<ICommonMenuItem> GetOverlaysMenuItems(ITextureFrame movingFrameModel);
    }
}
