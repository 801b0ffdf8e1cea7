/*
 * Thin facade over overlay actions. Entering texture-move mode only collapses the last expanded
 * instrument. Adding an overlay creates a new layer from the resource's file path with the given
 * opacity, blend mode and scale mode. The overlay list is always empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Interfaces.Instruments;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Common.Extensions;
using TalleLin.Core.Layers;
using TalleLin.Core.Overlays.Menu;

namespace TalleLin.Core.Overlays
{
    internal class OverlaysManager : IOverlaysManager
    {
        private readonly IInstrumentCollapser _instrumentCollapser;
        private readonly ILayerManipulator _layerCreator;

        public OverlaysManager(IInstrumentCollapser instrumentCollapser, ILayerManipulator layerCreator)
        {
            _instrumentCollapser = instrumentCollapser;
            _layerCreator = layerCreator;
        }

        public async Task NavigateToMoveTextureModeAsync()
        {
            await _instrumentCollapser.CollapseLastExpandedAsync().FreeContext();
        }

        public void AddOverlayToImage(ResourceInfo resourceInfo, float opacity, IMiplBlendMode blendMode, ScaleMode scaleMode)
        {
            _layerCreator.CreateLayer(resourceInfo.FilePath, opacity, blendMode, scaleMode);
        }
        
        public IReadOnlyCollection<IOverlayMenuItem> GetOverlays()
        {
            // Returns a new empty array on each call, so callers get no menu items from here.
            return Enumerable.Empty<IOverlayMenuItem>().ToArray();
        }
    }
}
