/*
 * Overlay entry point: lists menu items, applies a resource to the image with opacity, blend and
 * scale settings, and asynchronously enters texture-move mode.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Core.DataModels;
using TalleLin.Core.Overlays.Menu;

namespace TalleLin.Core.Overlays;

public interface IOverlaysManager
{
    IReadOnlyCollection<IOverlayMenuItem> GetOverlays();

    void AddOverlayToImage(ResourceInfo resourceInfo, float opacity, Common.ImageProcessing.Primitives.IMiplBlendMode blendMode, Common.ImageProcessing.Primitives.ScaleMode scaleMode);

    Task NavigateToMoveTextureModeAsync();
}
