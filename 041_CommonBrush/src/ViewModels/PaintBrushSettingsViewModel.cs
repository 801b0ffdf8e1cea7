using System.Collections.Generic;
using Common.Core.Interfaces.Brush;
using Common.Core.Interfaces.Instruments;
using Common.UI.ViewModels.BrushSettings;
using CyraTo;
using Prism.Commands;

namespace Common.Brush.ViewModels
{
    /// <summary>
    /// The panel a user sets the paint brush with: the brush mode (draw or erase, lighten or
    /// darken, mask or unmask and the like), the preset in use (size, softness, opacity), whether
    /// it paints on a filter's mask tab, and whether the mask is shown. Each brush mode keeps its
    /// own preset, and a chosen mode is handed to the brush settings of the instrument being
    /// masked.
    /// </summary>
    public class PaintBrushSettingsViewModel : BaseBrushSettingsViewModel
    {
        private const int DefaultSize = 100;
        private const int DefaultSoftness = 50;
        private const int DefaultOpacity = 100;

        private readonly ICurrentInstrumentStorage _instrumentStorage;
        private readonly Dictionary<BrushModeEnum, BrushPresetViewModel> _presets = new Dictionary<BrushModeEnum, BrushPresetViewModel>();
        private BrushModeEnum _brushMode = BrushModeEnum.Brush;
        private BrushPresetViewModel _selectedOption;
        private bool _isMaskTab;

        public PaintBrushSettingsViewModel(IBrushModel model, ICurrentInstrumentStorage instrumentStorage)
            : base(model)
        {
            _instrumentStorage = instrumentStorage;

            DrawModeCommand = new DelegateCommand(() => SetBrushMode(BrushModeEnum.Brush));
            EraseModeCommand = new DelegateCommand(() => SetBrushMode(BrushModeEnum.Erase));

            UpdateSelectedOption(_brushMode);
        }

        public DelegateCommand DrawModeCommand { get; }

        public DelegateCommand EraseModeCommand { get; }

        /// <summary>
        /// The preset the brush paints with; never null.
        /// </summary>
        public BrushPresetViewModel SelectedOption
        {
            get => _selectedOption;
            private set => SetProperty(ref _selectedOption, value);
        }

        /// <summary>
        /// Whether the brush paints on a filter's mask tab rather than on its adjustments.
        /// </summary>
        public bool IsMaskTab
        {
            get => _isMaskTab;
            set => SetProperty(ref _isMaskTab, value);
        }

        /// <summary>
        /// Switches to the mode's preset and tells the masked instrument's brush settings, which
        /// report the change to the panels that show the mode.
        /// </summary>
        public void SetBrushMode(BrushModeEnum brushMode)
        {
            UpdateSelectedOption(brushMode);

            var brushSettings = _instrumentStorage?.CurrentMaskingInstrument?.BrushSettings;
            if (brushSettings != null)
            {
                brushSettings.SelectedBrushMode = brushMode;
            }
        }

        /// <summary>
        /// Selects the preset kept for the mode; a mode met for the first time starts from the
        /// default preset.
        /// </summary>
        public void UpdateSelectedOption(BrushModeEnum brushMode)
        {
            _brushMode = brushMode;

            if (!_presets.TryGetValue(brushMode, out var preset))
            {
                preset = GetDefaultSelectedOption();
                _presets[brushMode] = preset;
            }

            SelectedOption = preset;
        }

        /// <summary>
        /// A new preset with the default size, softness and opacity.
        /// </summary>
        public BrushPresetViewModel GetDefaultSelectedOption()
        {
            return new BrushPresetViewModel
            {
                Size = DefaultSize,
                Softness = DefaultSoftness,
                Opacity = DefaultOpacity
            };
        }

        /// <summary>
        /// Paints with the given preset and keeps it for the current mode; null is ignored.
        /// </summary>
        public void SetSelectedOption(BrushPresetViewModel option)
        {
            if (option == null)
            {
                return;
            }

            _presets[_brushMode] = option;
            SelectedOption = option;
        }
    }
}
