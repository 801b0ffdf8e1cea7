/*
 * Holds a list of tab buttons and the current tab. Each tab change checks the button whose tab has
 * the new TypeName, unchecks the others, and calls OnNavigateFrom on the old tab before
 * OnNavigateTo on the new one. Changes come from the CurrentTab setter, which does not await the
 * change, or from ChangeTabCommand, which awaits it before storing the tab. UpdateTabs sends a
 * layer to checked tabs right away and queues it for the others on the UI dispatcher at idle
 * priority. SubscribeEvents and UnSubscribeEvents must be called in pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.Commands;
using Common.Web.Helpers;
using FenteNo.Filters.Tabs.Buttons;
using FenteNo.Filters.Tabs.Content.Interfaces;
using System.Windows.Threading;

namespace FenteNo.Filters.Tabs
{
    public abstract class TabbedViewModel<TContent> : ObservableItem
        where TContent : class, ITabContent
    {
        private readonly IDispatcher _uiDispatcher;

        private TContent _currentTab;
        private ICommand _changeTabCommand;
        
        protected readonly IImageComposerStorage _composerStorage;

        public event Action SelectedTabChanged;
        
        /// <summary>
        /// Built again by GetTabButtons on every read.
        /// </summary>
        public List<ITabButton<TContent>> TabButtons => GetTabButtons();
        
        public ITabButton<IEditTabViewModel> InfoTabButton { get; protected set; }

        protected abstract List<ITabButton<TContent>> GetTabButtons();

        public ICommand ChangeTabCommand => _changeTabCommand 
            ?? (_changeTabCommand = new AsyncCommand<ITabButton<TContent>>(ChangeTabCommandExecuteAsync));

        public TContent CurrentTab
        {
            get => _currentTab;
            protected set
            {
                if (_currentTab != value)
                {
                    TContent oldTab = _currentTab;
                    TContent newTab = value;
                    // The task is not awaited and starts while _currentTab still holds the old
                    // tab; code after an unfinished await in an override runs after _currentTab
                    // has changed.
                    ChangeTabAsync(oldTab, newTab).DontAwait();
                    _currentTab = value;
                    RaisePropertyChanged(nameof(CurrentTab));
                }
            }
        }

        protected virtual async Task ChangeTabAsync(TContent oldTab, TContent newTab)
        {
            foreach (ITabButton<TContent> tabButton in TabButtons)
            {
                // Buttons are matched by TypeName: a null newTab checks none, and buttons sharing
                // a type name are all checked.
                tabButton.IsChecked = tabButton.GetTab().TypeName.Equals(newTab?.TypeName);
            }

            oldTab?.OnNavigateFrom();
            newTab?.OnNavigateTo();

            await Task.CompletedTask;
        }

        protected TabbedViewModel(IDispatcher uiDispatcher, IImageComposerStorage composerStorage)
        {
            _uiDispatcher = uiDispatcher;
            _composerStorage = composerStorage;
        }

        protected void SubscribeEvents()
        {
            _composerStorage.ComposerChanged += OnDocumentChanged;
        }

        protected void UnSubscribeEvents()
        {
            _composerStorage.ComposerChanged -= OnDocumentChanged;
        }

        protected void CheckButton(ITabButton<TContent> button)
        {
            if (button != null)
            {
                // If the tab is already current, the setter does nothing, so this flag is the only
                // change; otherwise ChangeTabAsync sets all flags again.
                button.IsChecked = true;
                CurrentTab = button.GetTab();
            }
        }

        protected virtual void OnDocumentChanged(IImageComposer composer)
        {

        }

        protected virtual async Task ChangeTabCommandExecuteAsync(ITabButton<TContent> button)
        {
            // A null button skips Click and clears the current tab; SelectedTabChanged fires only
            // after the change has been awaited.
            button?.Click();
            await SetCurrentTabAsync(button?.GetTab());

            SelectedTabChanged?.Invoke();
        }

        protected virtual void SetFirstTab()
        {
            // An empty list gives null, and CheckButton then does nothing.
            CheckButton(TabButtons.FirstOrDefault());
        }

        protected void UpdateTabs(LayerInfo layerInfo)
        {
            // Checked tabs are updated at once; the rest are queued at ApplicationIdle, or not
            // updated at all when no dispatcher is set.
            List<ITabButton<TContent>> currentTabs = TabButtons.Where(tab => tab.IsChecked).ToList();
            List<ITabButton<TContent>> otherTabs = TabButtons.Except(currentTabs).ToList();

            foreach (ITabButton<TContent> currentTab in currentTabs)
            {
                currentTab.SetCurrentLayer(layerInfo);
                currentTab.SetHighlight();
            }

            foreach (ITabButton<TContent> button in otherTabs)
            {
                var cancellationToken = CancellationToken.None;
                _uiDispatcher?.InvokeAsync(
                    () =>
                    {
                        button.SetHighlight();
                        button.SetCurrentLayer(layerInfo);
                    },
                    priority: DispatcherPriority.ApplicationIdle,
                    cancellationToken: cancellationToken);
            }
        }
        
        private async Task SetCurrentTabAsync(TContent newTab)
        {
            // Unlike the setter, the change is awaited before _currentTab is updated, so all of
            // ChangeTabAsync still sees the old tab.
            if (_currentTab != newTab)
            {
                TContent oldTab = _currentTab;
                await ChangeTabAsync(oldTab, newTab);
                _currentTab = newTab;
                RaisePropertyChanged(nameof(CurrentTab));
            }
        }
    }
}
