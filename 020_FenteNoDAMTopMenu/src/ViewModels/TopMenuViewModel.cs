/*
 * Builds the top menu from its per-menu view models. The file menu is injected, and the image,
 * edit, view, window, help and account menus are built here over the same ProjectsStorage. The
 * whole menu is disabled while a progress indicator is shown and enabled again when it is hidden.
 * SetContentDisabled forwards an onboarding flag to each menu.
 */
using Common.Infrastructure.DataModels;
using Common.MVVM;
using Prism.Events;
using Common.Infrastructure.Events.UIEvents;
using FenteNo.DAM.Core.Models.Projects;

namespace FenteNo.DAM.TopMenu.ViewModels
{
    public class TopMenuViewModel : ObservableItem
    {
        #region  Data

        private IEventAggregator _eventAggregator;
        #endregion


        #region Properties

        private bool _topMenuEnabled;
        public bool TopMenuEnabled
        {
            get => _topMenuEnabled;

            set => SetProperty(ref _topMenuEnabled, value);
        }
        #endregion

        /// <summary>
        /// Only stores the onboarding flag in each of the seven menu view models and changes no
        /// enable flag directly. In the base class, its effect is to stop OnTrialChanged from
        /// enabling the menus.
        /// </summary>
        public void SetContentDisabled(bool state)
        {
            FileMenuViewModel.SetOnboardingState(state);
            ImageMenuViewModel.SetOnboardingState(state);
            EditMenuViewModel.SetOnboardingState(state);
            ViewMenuViewModel.SetOnboardingState(state);
            AccountMenuViewModel.SetOnboardingState(state);
            WindowMenuViewModel.SetOnboardingState(state);
            HelpMenuViewModel.SetOnboardingState(state);
        }
        #region Constructors

        public TopMenuViewModel(FileMenuViewModel fileMenuViewModel, IEventAggregator eventAggregator,
            ProjectsStorage projectsStorage)
        {
            Init(fileMenuViewModel, eventAggregator, projectsStorage);
        }

        #endregion
        private void Init(FileMenuViewModel fileMenuViewModel, IEventAggregator eventAggregator, ProjectsStorage projectsStorage)
        {
            _eventAggregator = eventAggregator;

            // Subscribed without a thread option or reference flag, so Prism calls these handlers
            // on the publisher's thread and holds only weak references.
            _eventAggregator.GetEvent<ShowProgress>().Subscribe(OnShowProgress);
            _eventAggregator.GetEvent<HideProgress>().Subscribe(OnHideProgress);

            FileMenuViewModel = fileMenuViewModel;
            ImageMenuViewModel = new ImageMenuViewModel(projectsStorage);
            EditMenuViewModel = new EditMenuViewModel(projectsStorage);
            ViewMenuViewModel = new ViewMenuViewModel(projectsStorage);
            WindowMenuViewModel = new WindowMenuViewModel(projectsStorage);
            HelpMenuViewModel = new HelpMenuViewModel(projectsStorage, eventAggregator);
            AccountMenuViewModel = new EvderiaAccountMenuViewModel(projectsStorage);
            TopMenuEnabled = true;
        }

        #region Events handlers
        private void OnShowProgress(ProgressInfo obj)
        {
            // There is no counter, so one HideProgress enables the menu again even after several
            // ShowProgress events.
            TopMenuEnabled = false;
        }

        private void OnHideProgress()
        {
            TopMenuEnabled = true;
        }
        #endregion

        #region Menus models
        /// <summary>
        /// Plain auto-properties with no change notification; they are assigned during
        /// construction, before any view binds to them.
        /// </summary>
        public MenuViewModelBase FileMenuViewModel { get; set; }
        public MenuViewModelBase ImageMenuViewModel { get; set; }
        public MenuViewModelBase EditMenuViewModel { get; set; }
        public MenuViewModelBase ViewMenuViewModel { get; set; }
        public MenuViewModelBase WindowMenuViewModel { get; set; }
        public HelpMenuViewModel HelpMenuViewModel { get; set; }

        public EvderiaAccountMenuViewModel AccountMenuViewModel { get; set; }
        #endregion
    }
}
