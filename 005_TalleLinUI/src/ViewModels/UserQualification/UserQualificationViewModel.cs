/*
 * Runs the user qualification wizard as a state machine over the UserQualificationStep enum. Each
 * navigation sets CurrentStep, builds or reuses that step's view model, and refreshes the
 * navigation commands and visibility flags. Next and Back move by one in enum order, so the enum's
 * declaration order is the order of the flow. Question steps keep one cached view model each, so
 * answers survive going back and forward, while derived steps are rebuilt from those cached
 * answers. The skip command given to the welcome step and the end of personalization both lead to
 * CompleteQualification.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Settings;
using Common.Web.Helpers;
using Common.Web.Licensing;
using Prism.Commands;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleLin.UI.ViewModels.UserQualification
{
    public class UserQualificationViewModel : ObservableItem, INavigateAware
    {
        private readonly INavigationModel _navigationModel;
        private readonly ICommonSettings _commonSettings;
        private readonly ILicenseChecker _licenseChecker;

        /// <summary>
        /// Each of these is created on first visit by CreateStepViewModel and never reset by this
        /// class. They hold the answers later read by the BeforeAfter, SpeedBenefit and
        /// Personalization steps.
        /// </summary>
        private Steps.WorkPersonalUseStepViewModel _workPersonalUseStepViewModel;
        private Steps.TeamSizeStepViewModel _teamSizeStepViewModel;
        private Steps.DomainStepViewModel _domainStepViewModel;
        private Steps.PhotoVolumeStepViewModel _photoVolumeStepViewModel;
        private Steps.PluginUsageStepViewModel _pluginUsageStepViewModel;

        private UserQualificationStep _currentStep;
        private Steps.IStepViewModel _currentStepViewModel;

        private DelegateCommand _skipCommand;
        private DelegateCommand _nextCommand;
        private DelegateCommand _backCommand;
        private DelegateCommand _startCommand;

        // Steps shown in the progress bar. <i>Welcome</i> is intentionally omitted.
        public IReadOnlyList<UserQualificationStep> ProgressSteps { get; } =
            new[]
            {
                UserQualificationStep.WorkPersonalUse,
                UserQualificationStep.TeamSize,
                UserQualificationStep.LocalProcessingBenefit,
                UserQualificationStep.Domain,
                UserQualificationStep.BeforeAfter,
                UserQualificationStep.PhotoVolume,
                UserQualificationStep.SpeedBenefit,
                UserQualificationStep.PluginUsage,
                UserQualificationStep.Personalization,
            };

        public UserQualificationStep CurrentStep
        {
            get => _currentStep;
            private set => SetProperty(ref _currentStep, value);
        }

        public Steps.IStepViewModel CurrentStepViewModel
        {
            get => _currentStepViewModel;
            private set => SetProperty(ref _currentStepViewModel, value);
        }

        /// <summary>
        /// Welcome receives StartCommand and SkipCommand, and Personalization receives
        /// CompleteQualification, so the shared navigation buttons are hidden on both.
        /// </summary>
        public bool IsNavigationButtonsVisible =>
            CurrentStep != UserQualificationStep.Welcome && CurrentStep != UserQualificationStep.Personalization;

        /// <summary>
        /// Relies on enum order: true for every step declared after WorkPersonalUse, so the first
        /// question shows no Back button.
        /// </summary>
        public bool IsBackButtonsVisible => CurrentStep > UserQualificationStep.WorkPersonalUse;

        public DelegateCommand SkipCommand => _skipCommand ?? (_skipCommand = new DelegateCommand(SkipCommandExecute));
        public DelegateCommand NextCommand => _nextCommand ?? (_nextCommand = new DelegateCommand(NextCommandExecute));
        public DelegateCommand BackCommand => _backCommand ?? (_backCommand = new DelegateCommand(BackCommandExecute));
        public DelegateCommand StartCommand => _startCommand ?? (_startCommand = new DelegateCommand(StartCommandExecute));

        public UserQualificationViewModel(INavigationModel navigationModel, ICommonSettings commonSettings, ILicenseChecker licenseChecker)
        {
            _navigationModel = navigationModel;
            _commonSettings = commonSettings;
            _licenseChecker = licenseChecker;
        }

        public void OnNavigateFrom()
        {
        }

        /// <summary>
        /// Each navigation to this view restarts at Welcome, while cached answers from an earlier
        /// visit are kept.
        /// </summary>
        public void OnNavigateTo()
        {
            SetCurrentStep(UserQualificationStep.Welcome);
        }

        private void SkipCommandExecute()
        {
            CompleteQualification();
        }

        private void StartCommandExecute()
        {
            SetCurrentStep(UserQualificationStep.WorkPersonalUse);
            // The analytics event is sent on the thread pool without awaiting, so the send does
            // not delay the step change.
            Task.Run(() => Analytics.Send(AnalyticsEventsEnum.UserQualificationStarted));
        }

        /// <summary>
        /// Order matters: CreateStepViewModel switches on CurrentStep, so the step must be set
        /// first, and the refreshed visibility flags read it afterwards.
        /// </summary>
        private void SetCurrentStep(UserQualificationStep step)
        {
            CurrentStep = step;
            CreateStepViewModel();
            UpdateButtonsState();
        }

        private void NextCommandExecute()
        {
            if (CurrentStep == UserQualificationStep.Personalization)
            {
                CompleteQualification();
                return;
            }

            // Moves to the next declared enum value; from Personalization, Next completes the
            // wizard instead of advancing.
            SetCurrentStep(CurrentStep + 1);
        }

        private void BackCommandExecute()
        {
            // This guard keeps Back from stepping from WorkPersonalUse into Welcome, matching
            // IsBackButtonsVisible.
            if (CurrentStep > UserQualificationStep.WorkPersonalUse)
            {
                SetCurrentStep(CurrentStep - 1);
            }
        }

        /// <summary>
        /// The two visibility properties are computed and have no setters, so they are raised by
        /// hand after every step change for bindings to update.
        /// </summary>
        private void UpdateButtonsState()
        {
            NextCommand.RaiseCanExecuteChanged();
            BackCommand.RaiseCanExecuteChanged();

            RaisePropertyChanged(nameof(IsNavigationButtonsVisible));
            RaisePropertyChanged(nameof(IsBackButtonsVisible));
        }

        private void CreateStepViewModel()
        {
            // Question steps reuse their cached instance via ??=, while Welcome,
            // LocalProcessingBenefit, BeforeAfter, SpeedBenefit and Personalization are created
            // anew on each visit. BeforeAfter needs a selected option in the cached Domain step;
            // with none, the cast yields null and reading Domain throws. SpeedBenefit receives the
            // selected photo volume title, or null. An unlisted step yields a null view model.
            CurrentStepViewModel = CurrentStep switch
            {
                UserQualificationStep.Welcome => new Steps.WelcomeStepViewModel(StartCommand, SkipCommand),
                UserQualificationStep.WorkPersonalUse =>
                    _workPersonalUseStepViewModel ??= new Steps.WorkPersonalUseStepViewModel(),
                UserQualificationStep.TeamSize =>
                    _teamSizeStepViewModel ??= new Steps.TeamSizeStepViewModel(),
                UserQualificationStep.LocalProcessingBenefit =>
                    new Steps.LocalProcessingBenefitStepViewModel(),
                UserQualificationStep.Domain =>
                    _domainStepViewModel ??= new Steps.DomainStepViewModel(),
                UserQualificationStep.BeforeAfter =>
                    new Steps.BeforeAfterStepViewModel(
                        ((_domainStepViewModel?.Options?.FirstOrDefault(o => o.IsSelected) as DomainSelectionOption)).Domain),
                UserQualificationStep.PhotoVolume =>
                    _photoVolumeStepViewModel ??= new Steps.PhotoVolumeStepViewModel(),
                UserQualificationStep.SpeedBenefit =>
                    new Steps.SpeedBenefitStepViewModel(_photoVolumeStepViewModel?.Options?.FirstOrDefault(option => option.IsSelected)?.Title),
                UserQualificationStep.PluginUsage =>
                    _pluginUsageStepViewModel ??= new Steps.PluginUsageStepViewModel(),
                UserQualificationStep.Personalization => CreatePersonalizationViewModel(),
                _ => null
            };
        }

        /// <summary>
        /// Collects display titles, not enum values, from the cached question steps; a step never
        /// visited or left without a selection gives an empty string. Selected plugin usages become
        /// two comma-separated strings, titles for display and AnalyticsName values for analytics,
        /// each skipping blank entries. For example, usages titled A and B give "A, B", and no
        /// selection gives an empty string.
        /// </summary>
        private Steps.PersonalizationStepViewModel CreatePersonalizationViewModel()
        {
            var selectedTeamSize = _teamSizeStepViewModel?.Options?.FirstOrDefault(o => o.IsSelected)?.Title;
            var selectedDomain = _domainStepViewModel?.Options?.FirstOrDefault(option => option.IsSelected)?.Title;
            var selectedPhotoVolume = _photoVolumeStepViewModel?.Options?.FirstOrDefault(option => option.IsSelected)?.Title;
            var selectedWorkPersonalUse = _workPersonalUseStepViewModel?.Options?.FirstOrDefault(o => o.IsSelected)?.Title;

            var selectedUsages = (_pluginUsageStepViewModel?.Options?.Where(o => o.IsSelected) ??
                                  Enumerable.Empty<PluginUsageOption>()).ToList();

            var selectedUsagesStr = string.Join(", ", selectedUsages.Select(o => o.Title).Where(t => !string.IsNullOrWhiteSpace(t)));
            var selectedUsagesAnalyticsStr = string.Join(", ", selectedUsages.Select(o => o.AnalyticsName).Where(t => !string.IsNullOrWhiteSpace(t)));

            return new Steps.PersonalizationStepViewModel(
                CompleteQualification,
                selectedTeamSize ?? string.Empty,
                selectedDomain ?? string.Empty,
                selectedWorkPersonalUse ?? string.Empty,
                selectedPhotoVolume ?? string.Empty,
                selectedUsagesStr,
                selectedUsagesAnalyticsStr);
        }

        private void CompleteQualification()
        {
            // Records the license checker's user id in settings through AddQualificationShownUser,
            // then navigates to the first view shown after qualification.
            _commonSettings.AddQualificationShownUser(_licenseChecker.GetUserId());
            _navigationModel.ShowFirstViewAfterQualification();
        }
    }
}
