/*
 * Backs the Help menu. Each command opens a help URL, publishes an event for a web screen or for
 * onboarding, starts a local executable, or shows the update or about dialog, and then sends its
 * menu label to Analytics. Services arrive through Unity property injection, while the projects
 * storage and event aggregator come through the constructor. The constructor subscribes to
 * CheckForUpdates, so an update request published from elsewhere takes the same path as a menu
 * click. Only the onboarding command is stored; every other command getter builds a new instance
 * on each read.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.ProcessHelper;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Events.WebEvents;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.Web.Helpers;
using Common.Web.Interfaces;
using Prism.Commands;
using Prism.Events;
using System.Windows;
using FenteNo.DAM.About.Views;
using FenteNo.DAM.Core.Models.Projects;
using System.IO.Abstractions;
using Unity;
using Common.Infrastructure.Logics.Special;

namespace FenteNo.DAM.TopMenu.ViewModels 
{
    public class HelpMenuViewModel : MenuViewModelBase 
    {
        private const string SystemInfoExeName = "SystemInfo.exe";

        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Computed once in the constructor; the can-execute check and the launch both read this
        /// same value.
        /// </summary>
        private readonly string _systemInfoExePath;
        /// <summary>
        /// Backing field for ShowOnboardingCommand, filled on the first read so the view and
        /// RaiseCommandsCanExecute both work with one instance.
        /// </summary>
        private DelegateCommand _showOnboardingCommand;

        #region Dependencies
        [Dependency]
        public IOnlineUrls OnlineUrls { get; init; }

        [Dependency]
        public IUpdateDialog UpdateDialog { get; init; }

        [Dependency]
        public IFileSystem FileSystem { get; init; }

        [Dependency] 
        public IPathsProvider PathProvider { get; init; }

        [Dependency] 
        public IMSStoreHelper MsStoreHelper { get; init; }

        [Dependency] 
        public ISpecialWebHelper SpecialWebHelper { get; init; }

        #endregion

        public HelpMenuViewModel(ProjectsStorage projectsStorage, IEventAggregator eventAggregator) : base(projectsStorage) 
        {
            // Plain string concatenation with no separator added, so the folder path must already
            // end with a directory separator; a folder path ending in a backslash yields that
            // folder followed by SystemInfo.exe.
            _systemInfoExePath = PathProvider.GetExecutingFolderPath() + SystemInfoExeName;
            _eventAggregator = eventAggregator;

            // Publishers of CheckForUpdates reach HandleCheckForUpdate, which chooses between the
            // store page and the update dialog.
            EventAggregator.GetEvent<CheckForUpdates>().Subscribe(HandleCheckForUpdate);
        }
        public string TermsOfUseText
        {
            get { return "Terms of Use".Translate(); }
        }

        public string AboutHeaderText 
        {
            get { return "About <AppName>".Translate(); }
        }

        public string ProvideFeedbackText 
        {
            get { return "Submit Feedback".Translate(); }
        }

        /// <summary>
        /// Most getters return a new DelegateCommand. Raising CanExecuteChanged on such a returned
        /// object reaches only that object, not any instance already bound.
        /// </summary>
        public DelegateCommand UpdateCommand 
        {
            get { return new DelegateCommand(ShowUpdate); }
        }

        public DelegateCommand ShowChangelogCommand 
        {
            get { return new DelegateCommand(ShowChangelog); }
        }

        public DelegateCommand ShowContactSupportCommand 
        {
            get { return new DelegateCommand(ShowContactSupport); }
        }

        public DelegateCommand ProvideFeedbackCommand 
        {
            get { return new DelegateCommand(ProvideFeedback); }
        }
        
        public DelegateCommand OpenUserGuideCommand 
        {
            get { return new DelegateCommand(OpenUserGuide); }
        }

        public DelegateCommand OpenEvderiaBlogCommand 
        {
            get { return new DelegateCommand(OpenEvderiaBlog); }
        }

        public DelegateCommand ShowShortcutsCommand 
        {
            get { return new DelegateCommand(ShowShortcuts); }
        }

        public DelegateCommand ShowOnboardingCommand 
        {
            // ??= creates the command on the first read and returns the stored one afterwards, so
            // its CanExecuteChanged reaches the instance the view bound to.
            get { return _showOnboardingCommand ??= new DelegateCommand(ShowOnboarding, ShowOnboardingCanExecute); }
        }

        public DelegateCommand TermsOfUseCommand 
        {
            get { return new DelegateCommand(OnTermsOfUseCommand); }
        }

        public DelegateCommand ShowSystemInfoCommand 
        {
            // The predicate checks the file system each time it is evaluated, so the item stays
            // disabled while SystemInfo.exe is absent from the executing folder.
            get { return new DelegateCommand(ShowSystemInfo, ShowSystemInfoCanExecute); }
        }

        public DelegateCommand AboutCommand 
        {
            get { return new DelegateCommand(ShowAbout); }
        }

        /// <summary>
        /// Of these four commands, only ShowOnboardingCommand has a can-execute predicate; the
        /// others can always execute.
        /// </summary>
        protected override void RaiseCommandsCanExecute() 
        {
            UpdateCommand.RaiseCanExecuteChanged();
            OpenUserGuideCommand.RaiseCanExecuteChanged();
            OpenEvderiaBlogCommand.RaiseCanExecuteChanged();
            ShowOnboardingCommand.RaiseCanExecuteChanged();
        }

        private void HandleCheckForUpdate() 
        {
            // Store installs open the store listing instead of the in-app update dialog; the task
            // from OpenApplicationPageAsync is not awaited, so this handler returns at once.
            if (ApplicationInfo.IsWindowsStore) 
            {
                MsStoreHelper.OpenApplicationPageAsync().DontAwaitLogError();
            }
            else 
            {
                ShowUpdate();
            }
        }

        private void ShowUpdate()
        {
            UpdateDialog.Show(false);
            // Here and in the handlers below, the analytics label is sent only after the action
            // call returns, so an exception thrown by the action skips the report.
            Analytics.Send(AnalyticsEventsEnum.Menu, @"Check for Updates");
        }

        private void ShowChangelog()
        {
            UrlManager.OpenUrl(OnlineUrls.MenuHelpReleaseNotes, false, false);
            Analytics.Send(AnalyticsEventsEnum.Menu, @"Changelog");
        }

        private void ShowContactSupport()
        {
            UrlManager.OpenUrl(OnlineUrls.MenuHelpContactSupport, false, false);
            Analytics.Send(AnalyticsEventsEnum.Menu, @"Contact Support");
        }

        private void ProvideFeedback()
        {
            // Feedback and shortcuts are shown by publishing ShowWebScreen with a screen type;
            // whichever subscriber handles that event does the display.
            _eventAggregator.GetEvent<ShowWebScreen>().Publish(WebScreenType.Feedback);
            Analytics.Send(AnalyticsEventsEnum.Menu, @"Submit Feedback");
        }

        private void OpenUserGuide()
        {
            UrlManager.OpenUrl(OnlineUrls.MenuHelpUserGuide, false, false);
            Analytics.Send(AnalyticsEventsEnum.Menu, @"User Guide");
        }

        private void OpenEvderiaBlog()
        {
            UrlManager.OpenUrl(OnlineUrls.MenuHelpEvderiaBlog, false, false);
            Analytics.Send(AnalyticsEventsEnum.Menu, @"Evderia Blog");
        }

        private void ShowShortcuts()
        {
            _eventAggregator.GetEvent<ShowWebScreen>().Publish(WebScreenType.Shortcuts);
            Analytics.Send(AnalyticsEventsEnum.Menu, @"Shortcuts");
        }

        private bool ShowOnboardingCanExecute() 
        {
            INavigationManager navigationManager = NavigationManager.Instance;
            // Onboarding is offered only while none of these six modules is current; for example,
            // while Preview is current this returns false and the item is disabled.
            return !navigationManager.IsCurrentModule(NavigationToViewEnum.Dam) && !navigationManager.IsCurrentModule(NavigationToViewEnum.Decorator)
                && !navigationManager.IsCurrentModule(NavigationToViewEnum.SWReview) && !navigationManager.IsCurrentModule(NavigationToViewEnum.LrUpload)
                && !navigationManager.IsCurrentModule(NavigationToViewEnum.SkySelect) && !navigationManager.IsCurrentModule(NavigationToViewEnum.Preview);
        }

        private void ShowOnboarding()
        {
            _eventAggregator.GetEvent<Common.Infrastructure.Events.UIEvents.ShowOnboarding>().Publish();
            Analytics.Send(AnalyticsEventsEnum.Menu, @"Onboarding");
        }

        private void OnTermsOfUseCommand()
        {
            UrlManager.OpenUrl(OnlineUrls.MenuHelpTermsOfUse, false, false);
            Analytics.Send(AnalyticsEventsEnum.Menu, @"Terms of Use");
        }

        private bool ShowSystemInfoCanExecute()
        {
            return FileSystem.File.Exists(_systemInfoExePath);
        }

        private void ShowSystemInfo()
        {
            // Starts the same path that ShowSystemInfoCanExecute tested.
            ProcessHelper.Start(_systemInfoExePath, true);

            Analytics.Send(AnalyticsEventsEnum.Menu, @"System Info");
        }

        private void ShowAbout() 
        {
            // ShowDialog blocks until the About window closes, so the analytics event is sent
            // after the window is dismissed.
            new AboutSWPhotoEditorWindow(ApplicationInfo, SpecialWebHelper, PathProvider).ShowDialog();
            Analytics.Send(AnalyticsEventsEnum.Menu, @"About Aperty");
        }

        /// <summary>
        /// Only forwards to the base implementation and adds no Help-menu handling of the lite
        /// flag.
        /// </summary>
        protected override void OnIsLiteVersionChanged(bool isLiteVersion) 
        {
            base.OnIsLiteVersionChanged(isLiteVersion);
        }
    }
}
