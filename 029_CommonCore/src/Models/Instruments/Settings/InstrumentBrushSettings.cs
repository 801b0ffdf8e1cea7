using System;
using Common.Infrastructure.Enums;
using Common.ImageProcessing.Primitives;
using CyraTo;

namespace Common.Core.Models.Instruments.Settings
{
    /// <summary>
    /// The brush settings an instrument keeps while it is used: which masking tool is chosen,
    /// whether its mask is shown over the image, and the brush mode (each change of it is told).
    /// </summary>
    public class InstrumentBrushSettings
    {
        private BrushModeEnum _selectedBrushMode;

        public event Action<BrushModeEnum> BrushModeChanged;

        public MaskingType MaskingButtonType { get; set; }

        public bool IsMaskVisible { get; set; }

        /// <summary>
        /// How a mask's edge is refined (background, object, transition...), None when it is not.
        /// </summary>
        public RefinementMode RefinementMode { get; private set; }

        public void SetRefinementMode(RefinementMode refinementMode)
        {
            RefinementMode = refinementMode;
        }

        public BrushModeEnum SelectedBrushMode
        {
            get => _selectedBrushMode;
            set
            {
                if (_selectedBrushMode != value)
                {
                    _selectedBrushMode = value;
                    BrushModeChanged?.Invoke(value);
                }
            }
        }
    }
}
