/*
 * Keeps the tutorial overlay's state in step with the rest of the app by holding the scenario that
 * the tutorial service pushes and a visibility flag. The constructor subscribes to scenario,
 * composer, lite-version and navigation events. Composer, lite-version and navigation events all
 * recompute visibility. Before recomputing, composer and lite-version changes also report to the
 * service whether the loaded image is a tutorial.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Common.Web.Licensing;
using Prism.Events;
using FenteNo.DAM.Core.Interfaces.Tutorial;
using FenteNo.DAM.Core.Storages;
using System;

namespace TalleLin.EducationCenter.ViewModels
{
    public class TutorialViewModel : ObservableItem
    {
        private readonly ITutorialService _tutorialService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IImageComposerStorage _imageComposerStorage;
        private readonly DAMStorage _storage;
        private bool _isTutorialVisible = false;
        private IScenarioViewModel _scenarioViewModel;

        public IScenarioViewModel ScenarioViewModel
        {
            get 
                => _scenarioViewModel;
            private set 
                => SetProperty(ref _scenarioViewModel, value);
        }

        public bool IsTutorialVisible
        {
            get 
                => _isTutorialVisible;
            set 
                => SetProperty(ref _isTutorialVisible, value);
        }

        public TutorialViewModel(
            ITutorialService tutorialService, 
            IEventAggregator eventAggregator, 
            IImageComposerStorage imageComposerStorage, 
            ILicenseChecker licenseChecker,
            DAMStorage storage)
        {
            _storage = storage;

            _tutorialService = tutorialService;
            _eventAggregator = eventAggregator;
            _imageComposerStorage = imageComposerStorage;

            _tutorialService.ScenarioChanged += OnScenarioChanged;
            imageComposerStorage.ComposerChanged += OnComposerChanged;
            imageComposerStorage.ComposerCleaning += OnComposerCleaning;
            licenseChecker.IsLiteVersionChanged += OnLiteVersionChanged;

            // Prism delivers navigation on the UI thread, and the false argument means Prism keeps
            // only a weak reference to this handler.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread, false);
        }

        /// <summary>
        /// The flag itself is ignored; visibility is rebuilt from the current composer and module.
        /// </summary>
        private void OnLiteVersionChanged(bool isLiteVersion)
        {
            UpdateTutorialVisibility();
        }

        private void OnComposerCleaning(Common.Infrastructure.ImageProcessing.Composer.IImageComposer imageComposer)
        {
            // Clearing a composer resets the service to a non-tutorial image with no tutorial id.
            _tutorialService.SetLoadedImage(false, null);
        }

        private void OnComposerChanged(Common.Infrastructure.ImageProcessing.Composer.IImageComposer composer)
        {
            UpdateTutorialVisibility();
        }

        private void UpdateTutorialVisibility()
        {
            var currentComposer = _imageComposerStorage.CurrentImageComposer;
            if (currentComposer != null)
            {
                // The service is updated only when the composer shows the selected model's image;
                // if SelectedModel is null, its Guid is compared as null.
                if (_imageComposerStorage.CurrentImageComposer?.ImageGuid == _storage.SelectedModel?.Guid)
                {
                    _tutorialService.SetLoadedImage(currentComposer.IsImageTutorial, currentComposer.TutorialId);
                }
            }

            // Runs even without a composer, taking the view from the navigation singleton because
            // these events carry none.
            ChangeTutorialVisibility(NavigationManager.Instance.GetCurrentModule());
        }

        private void OnNavigationToModuleChanged(NavigationToViewEnum view)
        {
            ChangeTutorialVisibility(view);
        }

        private void ChangeTutorialVisibility(NavigationToViewEnum view)
        {
            IsTutorialVisible = GetIsTutorialVisible(view);
        }

        private void OnScenarioChanged(IScenarioViewModel scenarioViewModel)
        {
            this.ScenarioViewModel = scenarioViewModel;
        }

        /// <summary>
        /// With tutorial mode off, this returns false for every view; with it on, Editor gives true
        /// and any other view false.
        /// </summary>
        private bool GetIsTutorialVisible(NavigationToViewEnum view)
        {
            if (!_tutorialService.IsTutorialMode)
            {
                return false;
            }

            if (view == NavigationToViewEnum.Editor)
            {
                return true;
            }

            return false;
        }
    }
}
