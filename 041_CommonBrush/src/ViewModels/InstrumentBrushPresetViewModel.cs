using Common.Cursors.DynamicCursors;

namespace Common.Brush.ViewModels
{
    /// <summary>
    /// The brush preset of a tool that paints with a round cursor (clone and stamp), with the
    /// ranges and defaults of its size, softness and opacity sliders.
    /// </summary>
    public class InstrumentBrushPresetViewModel : BrushPresetViewModel
    {
        public const int MinSize = 1;
        public const int MaxSize = 500;
        public const int DefaultSize = 100;

        public const int MinSoftness = 0;
        public const int MaxSoftness = 100;
        public const int DefaultSoftness = 50;

        public const int MinOpacity = 0;
        public const int MaxOpacity = 100;
        public const int DefaultOpacity = 100;

        private readonly DynamicRoundCursor _roundCursor;

        public InstrumentBrushPresetViewModel(DynamicRoundCursor roundCursor)
        {
            _roundCursor = roundCursor;
        }

        /// <summary>
        /// The copy keeps the same cursor and values, with its own model and no listeners.
        /// </summary>
        public override object Clone()
        {
            return CopyValuesTo(new InstrumentBrushPresetViewModel(_roundCursor));
        }
    }
}
