using Common.Infrastructure.Enums.Cursors;
using Common.MVVM;

namespace Common.Cursors.DynamicCursors
{
    /// <summary>
    /// The round cursor drawn for a brush at its current size; it keeps where its active point
    /// is for the tool and mode in use.
    /// </summary>
    public class DynamicRoundCursor : ObservableItem
    {
        private HotspotType _hotspot;

        public HotspotType Hotspot
        {
            get => _hotspot;
            private set => SetProperty(ref _hotspot, value);
        }

        public void SetHotspot(HotspotType hotspot)
        {
            Hotspot = hotspot;
        }
    }
}
