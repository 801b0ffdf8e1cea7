/*
 * Adds back navigation through a WPF Frame to the tab switching of TabbedViewModel. The Frame
 * comes in through LoadedCommand, and OnLoaded must run before BackCommandExecute or
 * EmptyBackEntries, because both read MainFrame without a null check. Each tab change decides
 * whether back history must be cleared. That decision is stored and applied on the Frame's next
 * Navigated event whose content is a TContent. OnNavigateTo and OnNavigateFrom add and remove the
 * navigator subscriptions as a pair.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Navigation;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.ImageProcessing;
using Prism.Commands;
using FenteNo.Filters.Tabs.Content.Interfaces;

namespace FenteNo.Filters.Tabs
{
    /// <summary>
    /// <para>
    /// TContent content which support back navigation.
    /// </para>
    /// </summary>
    public abstract class TabbedFrameViewModel<TContent> : TabbedViewModel<TContent> where TContent : class, ITabContent
    {
        private readonly ITabNavigator<TContent> _tabNavigator;

        private DelegateCommand<Frame> _loadedCommand;
        private DelegateCommand _backCommand;

        /// <summary>
        /// Set in ChangeTabAsync from NeedClearBackEntries; CheckBackEntries reads it and resets it
        /// on the next Frame navigation to a TContent.
        /// </summary>
        private bool _clearBackEntriesNeeded;

        public abstract string BackTitle { get; }

        protected Frame MainFrame { get; private set; }
        protected abstract bool NeedClearBackEntries(TContent oldTab, TContent newTab);
        protected TabbedFrameViewModel(
            IDispatcher uiDispatcher, ITabNavigator<TContent> tabNavigator, IImageComposerStorage composerStorage)
            : base(uiDispatcher, composerStorage)
        {
            _tabNavigator = tabNavigator;
        }

        public DelegateCommand<Frame> LoadedCommand =>
            _loadedCommand ?? (_loadedCommand = new DelegateCommand<Frame>(OnLoaded));

        public DelegateCommand BackCommand =>
            _backCommand ?? (_backCommand = new DelegateCommand(BackCommandExecute));

        /// <summary>
        /// False until the Frame is loaded; the notification is raised again after load and after
        /// each navigation to a TContent.
        /// </summary>
        public virtual bool IsBackButtonVisible => MainFrame?.CanGoBack ?? false;

        public virtual void OnNavigateTo()
        {
            if (_tabNavigator != null)
            {
                _tabNavigator.Navigated += OnNavigated;
                _tabNavigator.BackNavigated += BackCommandExecute;
            }

            CurrentTab?.OnNavigateTo();

            // Runs after the current tab is notified; if the first tab differs from the current
            // one, the CurrentTab setter calls OnNavigateFrom and OnNavigateTo again.
            SetFirstTab();
        }

        public virtual void OnNavigateFrom()
        {
            CurrentTab?.OnNavigateFrom();

            if (_tabNavigator != null)
            {
                _tabNavigator.BackNavigated -= BackCommandExecute;
                _tabNavigator.Navigated -= OnNavigated;
            }

            if (MainFrame != null)
            {
                MainFrame.Navigated -= NavigationServiceOnNavigated;
            }
        }

        protected virtual void BackCommandExecute()
        {
            if (MainFrame.CanGoBack)
            {
                MainFrame.GoBack();
            }
        }

        protected override async Task ChangeTabAsync(TContent oldTab, TContent newTab)
        {
            await base.ChangeTabAsync(oldTab, newTab);

            // Stored rather than applied now, because the Frame has not yet navigated to the new
            // content.
            _clearBackEntriesNeeded = NeedClearBackEntries(oldTab, newTab);

            RaisePropertyChanged(nameof(BackTitle));
        }

        protected virtual void OnLoaded(Frame mainFrame)
        {
            MainFrame = mainFrame;

            RaisePropertyChanged(nameof(IsBackButtonVisible));

            MainFrame.Navigated += NavigationServiceOnNavigated;
        }

        private void OnNavigated(TContent content)
        {
            if (CurrentTab != content)
            {
                CurrentTab = content;
            }
        }

        private void NavigationServiceOnNavigated(object sender, NavigationEventArgs e)
        {
            // Content that is not a TContent leaves the tab and history unchanged but still
            // reaches OnFrameContentChanged.
            if (e.Content is TContent content)
            {
                // History is cleared before CurrentTab changes, because that change can set the
                // flag again for the following navigation.
                CheckBackEntries();

                CurrentTab = content;
            }

            OnFrameContentChanged();
        }

        private void CheckBackEntries()
        {
            if (_clearBackEntriesNeeded)
            {
                ClearBackEntries();
                _clearBackEntriesNeeded = false;
            }

            RaisePropertyChanged(nameof(IsBackButtonVisible));
        }

        protected virtual void ClearBackEntries()
        {
            EmptyBackEntries();
        }

        protected virtual void OnFrameContentChanged()
        {
        }

        private void EmptyBackEntries()
        {
            if (MainFrame.CanGoBack)
            {
                // RemoveBackEntry returns null once the journal is empty, so the loop removes
                // every back entry.
                while (MainFrame.RemoveBackEntry() is not null)
                {
                }
            }
        }
    }
}
