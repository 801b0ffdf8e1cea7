/*
 * Abstract checked button that enters and leaves a navigation view used for painting. Checking
 * subscribes to Escape key events, navigates to the view from GetNavigationMode, then calls the
 * subclass's StartPaint. Unchecking navigates to Layers if that view is current and drops the
 * Escape subscription. IsChecked is recomputed from whether the navigation manager's current
 * module is that view. It is also updated by global navigation events and cleared when the filter
 * model changes or navigates away from its parent panel.
 */
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Settings;
using Common.UI.Events.KeyDownEvents;
using Prism.Events;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Infrastructure.Interfaces.Instruments;
using Common.UI.ViewModels.BrushSettings;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using Prism.Commands;

namespace FenteNo.Filters.ViewModels.Buttons
{
    public abstract class PaintButtonViewModel : CheckButtonViewModel
    {
        private SubscriptionToken? _escapeKeyEventSubscription;
        private NavigationToViewEnum _paintViewType;

        private IEventAggregator _eventAggregator { get; }

        protected FilterModel FilterModel { get; }

        protected PaintButtonViewModel(
            FilterModel filterModel,
            string buttonText,
            NavigationToViewEnum paintViewType,
            IEventAggregator eventAggregator) : base(buttonText)
        {
            FilterModel = filterModel;

            filterModel.FilterModelChanged += OnFilterModelChanged;
            filterModel.NavigateFromParentPanel += OnNavigateFromParentPanel;
            _paintViewType = paintViewType;

            // The initial state reflects whether the paint view is already current, so a button
            // created while that view is open starts checked.
            IsChecked = GetStartPaintChecked();

            _eventAggregator = eventAggregator;
            // Keeps IsChecked in step with navigation done elsewhere; delivery happens on the UI
            // thread.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread);
        }

        protected virtual NavigationToViewEnum GetNavigationMode()
        {
            return _paintViewType;
        }

        protected virtual bool IsCurrentPaintMode()
        { 
            return NavigationManager.Instance.IsCurrentModule(GetNavigationMode());
        }

        protected abstract void StartPaint();

        public virtual void Uncheck()
        {
            UncheckButton();
        }

        /// <summary>
        /// Toggles by the real navigation state rather than by IsChecked, so a stale flag cannot
        /// send the button the wrong way.
        /// </summary>
        protected override void CheckCommandExecute()
        {
            if (GetStartPaintChecked())
            {
                Uncheck();
                return;
            }
            
            Check();
        }

        protected void SetPaintViewType(NavigationToViewEnum navigationToView)
        {
            _paintViewType = navigationToView;
        }

        private void Check()
        {
            CheckAsync().DontAwait();
        }

        private void UncheckButton()
        {
            UncheckAsync().DontAwait();
        }

        protected async Task UncheckAsync()
        {
            if (IsCurrentPaintMode())
            {
                await NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.Layers);
            }

            // Runs even when the view was not current, so the Escape handler is removed on every
            // uncheck.
            UnSubscribeSpaceEvent();
            IsChecked = GetStartPaintChecked();
        }

        protected async Task CheckAsync()
        {
            // Subscribed before navigating so Escape works as soon as the paint view opens.
            SubscribeSpaceEvent();
            await NavigationManager.Instance.NavigateToModuleAsync(GetNavigationMode()).FreeContext();
            StartPaint();
            // Re-read after StartPaint so the flag shows whether navigation actually landed on the
            // paint view.
            IsChecked = GetStartPaintChecked();
        }

        /// <summary>
        /// Single source of truth for the checked state; overriding GetNavigationMode changes which
        /// view it tests.
        /// </summary>
        private bool GetStartPaintChecked() => NavigationManager.Instance.IsCurrentModule(GetNavigationMode());

        private void SubscribeSpaceEvent()
        {
            _escapeKeyEventSubscription = _eventAggregator.GetEvent<EscapeKeyDownEvent>().Subscribe(OnEscapeKeyDownEvent, ThreadOption.UIThread);
        }

        protected virtual void OnNavigationToModuleChanged(NavigationToViewEnum view)
        {
            IsChecked = view == GetNavigationMode();
        }

        protected abstract void OnEscapeKeyDownEvent(KeyEventArgs e);

        private void OnFilterModelChanged() => IsChecked = false;

        private void OnNavigateFromParentPanel() => IsChecked = false;

        private void UnSubscribeSpaceEvent()
        {
            // The null check makes repeated unchecks harmless, and clearing the token stops a
            // later uncheck from unsubscribing twice.
            if (_escapeKeyEventSubscription != null)
            {
                _eventAggregator.GetEvent<EscapeKeyDownEvent>().Unsubscribe(_escapeKeyEventSubscription);
                _escapeKeyEventSubscription = null;
            }
        }
    }
}
