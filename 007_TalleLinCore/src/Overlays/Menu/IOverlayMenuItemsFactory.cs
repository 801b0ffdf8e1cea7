/*
 * Builds an overlay menu item by pairing an overlay filter with its texture frame.
 */
using Common.Core.Interfaces.Textures;
using BravoRix.Filters.Models.Filters;

namespace TalleLin.Core.Overlays.Menu;

public interface IOverlayMenuItemsFactory
{
    IOverlayMenuItem CreateMenuItem(OverlayFilterModel filter, ITextureFrame frame);
}
