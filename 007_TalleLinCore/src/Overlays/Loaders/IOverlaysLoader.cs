/*
 * Contract with one call that tries to load a custom overlay and reports the outcome as a bool.
 */
namespace TalleLin.Core.Overlays.Loaders;

public interface IOverlaysLoader
{
    bool TryLoadCustomOverlay();
}
