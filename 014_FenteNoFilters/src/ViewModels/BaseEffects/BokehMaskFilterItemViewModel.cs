/*
 * Offers three mutually exclusive buttons, captioned Focus, Defocus and Restore, that set the
 * shared brush settings to light, darken or erase mode. SetCurrentBrushMode mirrors the brush's
 * current mode back into the buttons' checked states.
 */
using FenteNo.Filters.ViewModels.Buttons;
using CyraTo;
using Common.Brush.ViewModels;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
    [FilterItemDisplay(Margin = FilterItemMargin.NoMarginPermanent)]
    public class BokehMaskFilterItemViewModel : BaseTripleRadioButtonsViewModel
    {
        public PaintBrushSettingsViewModel BrushSettingsViewModel { get; }

        /// <summary>
        /// Always enabled, and has no setter, so disabling the item has no effect here.
        /// </summary>
        public override bool IsEnabled => true;
        /// <summary>
        /// Captions are translated once, when the instance is constructed.
        /// </summary>
        public override string FirstButtonText { get; } = Common.Localizer.Helpers.TranslatorExtension.Translate("Focus");
        public override string SecondButtonText { get; } = Common.Localizer.Helpers.TranslatorExtension.Translate("Defocus");
        public override string ThirdButtonText { get; } = Common.Localizer.Helpers.TranslatorExtension.Translate("Restore");
        public override bool HasThirdButton { get; } = true;

        public BokehMaskFilterItemViewModel(PaintBrushSettingsViewModel brushSettingsViewModel)
        {
            BrushSettingsViewModel = brushSettingsViewModel;
        }

        /// <summary>
        /// Changes only the brush mode. The checked state of the buttons follows only through
        /// SetCurrentBrushMode.
        /// </summary>
        protected override void FirstButtonCommandExecute()
        {
            BrushSettingsViewModel.SetBrushMode(BrushModeEnum.bmLight);
        }

        protected override void SecondButtonCommandExecute()
        {
            BrushSettingsViewModel.SetBrushMode(BrushModeEnum.bmDarken);
        }
        protected override void ThirdButtonCommandExecute()
        {
            BrushSettingsViewModel.SetBrushMode(BrushModeEnum.bmErase);
        }

        /// <summary>
        /// For light, darken or erase, exactly one button is checked; any other mode leaves all
        /// three unchecked.
        /// </summary>
        public void SetCurrentBrushMode(BrushModeEnum selectedBrushMode)
        {
            FirstButtonChecked = selectedBrushMode == BrushModeEnum.bmLight;
            SecondButtonChecked = selectedBrushMode == BrushModeEnum.bmDarken;
            ThirdButtonChecked = selectedBrushMode == BrushModeEnum.bmErase;
        }
    }
}
