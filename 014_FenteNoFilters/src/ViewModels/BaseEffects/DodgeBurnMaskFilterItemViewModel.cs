/*
 * Offers three mutually exclusive brush-mode buttons, captioned Dodge, Burn and Erase, over the
 * shared brush settings. Disabling the item calls OnNavigateFrom on the brush settings.
 * SetCurrentBrushMode syncs the checked state from the brush, and GetCurrentBrushModeText reads
 * the caption back out.
 */
using FenteNo.Filters.ViewModels.Buttons;
using Common.UI.ViewModels.BrushSettings;
using CyraTo;
using Common.Brush.ViewModels;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
    [FilterItemDisplay(Margin = FilterItemMargin.NoMarginPermanent)]
    public class DodgeBurnMaskFilterItemViewModel : BaseTripleRadioButtonsViewModel
    {
        /// <summary>
        /// Untranslated keys; the captions shown to the user are their translations.
        /// </summary>
        private const string LightenText = "Dodge";
        private const string DarkenText = "Burn";
        private const string EraseText = "Erase";

        public PaintBrushSettingsViewModel BrushSettingsViewModel { get; }
        /// <summary>
        /// Starts false, so the item is disabled until something sets IsEnabled.
        /// </summary>
        private bool _isEnabled;

        public override bool IsEnabled
        {
            get => _isEnabled;

            // Acts only on an actual change. On disable, the brush settings must derive from
            // BaseBrushSettingsViewModel, otherwise the cast throws; OnNavigateFrom runs before
            // the property change is raised.
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;

                    if (!_isEnabled)
                    {
                        ((BaseBrushSettingsViewModel)BrushSettingsViewModel).OnNavigateFrom();
                    }

                    RaisePropertyChanged(nameof(IsEnabled));
                }
            }
        }

        public override string FirstButtonText { get; } = Common.Localizer.Helpers.TranslatorExtension.Translate(LightenText);
        public override string SecondButtonText { get; } = Common.Localizer.Helpers.TranslatorExtension.Translate(DarkenText);
        public override string ThirdButtonText { get; } = Common.Localizer.Helpers.TranslatorExtension.Translate(EraseText);
        public override bool HasThirdButton { get; } = true;

        public DodgeBurnMaskFilterItemViewModel(PaintBrushSettingsViewModel brushSettingsViewModel)
        {
            BrushSettingsViewModel = brushSettingsViewModel;
        }

        /// <summary>
        /// Changes only the brush mode; the checked states are synced separately through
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
        /// Light, darken and erase each check exactly one button; any other mode clears all three.
        /// </summary>
        public void SetCurrentBrushMode(BrushModeEnum selectedBrushMode)
        {
            FirstButtonChecked = selectedBrushMode == BrushModeEnum.bmLight;
            SecondButtonChecked = selectedBrushMode == BrushModeEnum.bmDarken;
            ThirdButtonChecked = selectedBrushMode == BrushModeEnum.bmErase;
        }

        /// <summary>
        /// Checks the buttons in First, Second, Third order and returns the translated caption of
        /// the first checked one. For example, Burn mode returns the translated Burn text. Returns
        /// an empty string when none is checked.
        /// </summary>
        public string GetCurrentBrushModeText()
        {

            if (FirstButtonChecked == true)
                return FirstButtonText;
            if (SecondButtonChecked == true)
                return SecondButtonText;
            if (ThirdButtonChecked == true)
                return ThirdButtonText;

            return string.Empty;
        }
    }
}
