/*
 * Drives the before/after demo step. On construction it looks up the sample set for the chosen
 * domain, loads all four images once and translates the two effect labels. It then shows one of
 * those images as the after picture, chosen by two effect toggles. Toggling only swaps references
 * between the preloaded images; nothing is reloaded. The step can be continued by default and
 * hides the progress indicator.
 */
using Common.Localizer.Helpers;
using Prism.Commands;
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TalleLin.UI.ViewModels.UserQualification.Steps
{
    public class BeforeAfterStepViewModel : StepViewModelBase
    {
        private ImageSource _originalImageSource;
        private ImageSource _effect1ImageSource;
        private ImageSource _effect2ImageSource;
        private ImageSource _bothEffectsImageSource;
        private ImageSource _afterImageSource;
        private bool _isEffect1Enabled;
        private bool _isEffect2Enabled;
        private DelegateCommand _togglerCommand;
        private string _effect1Label;
        private string _effect2Label;

        /// <summary>
        /// The toggle setters do not refresh the after image themselves. This command must run
        /// after IsEffect1Enabled or IsEffect2Enabled changes for AfterImageSource to follow.
        /// </summary>
        public DelegateCommand TogglerCommand => _togglerCommand ?? (_togglerCommand = new DelegateCommand(UpdateAfterImage));
        public string Description => TranslatorExtension.Translate("See how your photo can look after just 3 minutes in <AppName>.");

        public ImageSource OriginalImageSource { get => _originalImageSource; set => SetProperty(ref _originalImageSource, value); }
        public ImageSource AfterImageSource { get => _afterImageSource; set => SetProperty(ref _afterImageSource, value); }

        public bool IsEffect1Enabled { get => _isEffect1Enabled; set => SetProperty(ref _isEffect1Enabled, value); }
        public bool IsEffect2Enabled { get => _isEffect2Enabled; set => SetProperty(ref _isEffect2Enabled, value); }
        public string Effect1Label { get => _effect1Label; set => SetProperty(ref _effect1Label, value); }
        public string Effect2Label { get => _effect2Label; set => SetProperty(ref _effect2Label, value); }

        public override string Header => TranslatorExtension.Translate("Before/After");

        public override bool IsProgressVisible => false;

        public BeforeAfterStepViewModel(UserDomain selectedDomain)
            : base(canContinueByDefault: true)
        {
            // Effect 1 starts on and effect 2 off, so the first after image shown is the single
            // Effect1 sample.
            IsEffect1Enabled = true;
            IsEffect2Enabled = false;

            // Throws KeyNotFoundException if the map has no entry for the domain.
            var config = BeforeAfterConfigMap.Configs[selectedDomain];
            LoadImages(config);
            Effect1Label = TranslatorExtension.Translate(config.Effect1Label);
            Effect2Label = TranslatorExtension.Translate(config.Effect2Label);

            UpdateAfterImage();
        }

        private void LoadImages(BeforeAfterConfig config)
        {
            OriginalImageSource = Load(config.OriginalImagePath);
            _effect1ImageSource = Load(config.Effect1ImagePath);
            _effect2ImageSource = Load(config.Effect2ImagePath);
            _bothEffectsImageSource = Load(config.BothEffectsImagePath);
        }

        private ImageSource Load(string path) => new BitmapImage(new Uri(path));

        private void UpdateAfterImage()
        {
            // All four flag combinations are covered. With both toggles off, the after image is
            // the same object as OriginalImageSource.
            AfterImageSource = (IsEffect1Enabled, IsEffect2Enabled) switch
            {
                (false, false) => OriginalImageSource,
                (true, false) => _effect1ImageSource,
                (false, true) => _effect2ImageSource,
                (true, true) => _bothEffectsImageSource,
            };
        }
    }
}
