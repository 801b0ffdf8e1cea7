using System;
using System.Collections.Generic;

namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// A pack of an overlay category: its name and its overlays, by their guids.
    /// </summary>
    public class OverlayPack
    {
        public OverlayPack(string name, IReadOnlyList<Guid> overlayGuids)
        {
            Name = name;
            OverlayGuids = overlayGuids;
        }

        public string Name { get; }

        public IReadOnlyList<Guid> OverlayGuids { get; }
    }
}
