/*
 * Holds the show-hot and show-cold clipping flags, forwards each change to
 * ShowHotAndColdPixelsModel and republishes the combined visibility. Init installs this instance's
 * handlers on the shared Show/Hide Clipping command. The model's HideClipping event turns both
 * flags off.
 */
using Common.Infrastructure;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Common.Web.Licensing;
using FenteNo.RightPanel.Models;

namespace FenteNo.RightPanel.ViewModels.Histogram
{
    public class ShowHotAndColdPixelsViewModel : ObservableItem
    {
        private readonly ShowHotAndColdPixelsModel _model;
        private readonly ILicenseChecker _licenseChecker;

        private bool _showHotPixels;
        private bool _showColdPixels;

        /// <summary>
        /// A different value goes through SetShowColdPixels, which updates the field and the model
        /// before notification; an equal value does nothing.
        /// </summary>
        public bool ShowColdPixels
        {
            get => _showColdPixels;
            set
            {
                if (_showColdPixels != value)
                {
                    SetShowColdPixels(value);
                    RaisePropertyChanged("ShowColdPixels");
                }
            }
        }

        public bool ShowHotPixels
        {
            get => _showHotPixels;
            set
            {
                if (_showHotPixels != value)
                {
                    SetShowHotPixels(value);
                    RaisePropertyChanged("ShowHotPixels");
                }
            }
        }

        /// <summary>
        /// True when either flag is set, and it decides which way the command toggles.
        /// </summary>
        public bool IsClippingVisible => ShowHotPixels || ShowColdPixels;

        public ShowHotAndColdPixelsViewModel(IImageComposerStorage composerStorage, IRightPanelStateReporter rightPanelStateReporter, ILicenseChecker licenseChecker)
        {
            _model = new ShowHotAndColdPixelsModel(composerStorage, rightPanelStateReporter);
            _licenseChecker = licenseChecker;
            Init();
        }

        private void Init()
        {
            _model.HideClipping += OnHideClipping;
            ICommonCommandMediatorContainer mediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            // This is an assignment, not a subscription, so whichever instance runs Init last owns
            // the command's handlers.
            mediator.ToolsCommands.ShowHideClipping.ActionExecute = ShowHideClippingExecute;
            mediator.ToolsCommands.ShowHideClipping.FunctionCanExecute = ShowHideClippingCanExecute;
        }

        private void OnHideClipping()
        {
            SwitchClippings(false);
        }

        private void ShowHideClippingExecute()
        {
            // The command treats the pair as one. With only hot shown, visibility is true, so both
            // become false; with neither shown, both become true.
            bool value = !IsClippingVisible;

            SwitchClippings(value);
        }

        /// <summary>
        /// The command is disabled in the plugin-only version even when the model allows it.
        /// </summary>
        private bool ShowHideClippingCanExecute() => _model.ShowHideClippingCanExecute() && !_licenseChecker.IsPluginOnlyVersion;

        private void SwitchClippings(bool showClippings)
        {
            // Cold is set first, and each flag that actually changes publishes once. Hiding both
            // from on publishes true and then false; showing both from off publishes true twice.
            ShowColdPixels = showClippings;
            ShowHotPixels = showClippings;
        }

        private void SetShowColdPixels(bool showCold)
        {
            // The field must change before publishing, because IsClippingVisible reads the fields.
            _showColdPixels = showCold;
            _model.SetShowColdPixels(showCold);

            PublishClippingVisibilityChanged();
        }

        private void SetShowHotPixels(bool showHot)
        {
            _showHotPixels = showHot;
            _model.SetShowHotPixels(showHot);

            PublishClippingVisibilityChanged();
        }

        private void PublishClippingVisibilityChanged()
        {
            RaisePropertyChanged(nameof(IsClippingVisible));
            _model.PublishClippingVisibilityChanged(IsClippingVisible);
        }
    }
}
