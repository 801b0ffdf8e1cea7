/*
 * Runs the expand and collapse states of a panel whose view reports animation progress back
 * through commands. ExpandAsync and CollapseAsync flip IsCollapsed and then await a
 * TaskCompletionSource. That source is completed when the view calls a finished command, when a
 * new transition replaces it, or by FastCollapse. The collapser is checked before expanding and
 * reset before collapsing, and subclasses hook in through StartExpand, StartCollapse,
 * ExpandFinished and FinishCollapseAsync. IsCollapsedWithAnimationCompleted becomes true only when
 * a collapse finishes or is fast, and false once an expanded panel loads or starts expanding.
 */
using System;
using System.Threading.Tasks;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Instruments;
using Common.MVVM;
using Prism.Commands;

namespace FenteNo.Filters.ViewModels.Base
{
    public abstract class CollapsibleViewModel : ObservableItem, ICollapsible
    {
        private readonly IInstrumentCollapser _collapser;

        private bool _isPanelVisible;
        /// <summary>
        /// Panels start collapsed, so the first successful ExpandAsync is what opens them.
        /// </summary>
        private bool _isCollapsed = true;
        private bool _isAutoBringIntoView = true;
        private bool _isCollapsedWithAnimationCompleted = true;
        /// <summary>
        /// True from the start of an expand until the view reports it finished. A collapse that
        /// finishes in that window leaves IsCollapsedWithAnimationCompleted unchanged.
        /// </summary>
        private bool _isExpandInProgress;
        /// <summary>
        /// Null until the first transition. Each new transition completes the previous source
        /// before replacing it.
        /// </summary>
        private TaskCompletionSource<bool> _animationTaskSource;

        private DelegateCommand _expandFinishedCommand;
        private DelegateCommand _collapseFinishedCommand;
        private DelegateCommand _expandStartedCommand;
        private DelegateCommand _collapseStartedCommand;
        private DelegateCommand _expandHeaderMouseDownCommand;
        private DelegateCommand _loadedCommand;

        public event Action AnimationFinished;
        public virtual event Action FilterValuesUpdated;

        public Action RequestBringIntoView { get; set; }
        public IInstrumentModel InstrumentModel { get; }

        public virtual bool IsCanExpand => true;

        public bool IsCollapsed
        {
            get => _isCollapsed;
            protected set => SetProperty(ref _isCollapsed, value);
        }

        public bool IsParentPanelVisible
        {
            get => _isPanelVisible;
            private set => SetProperty(ref _isPanelVisible, value);
        }

        public bool IsAutoBringIntoView
        {
            get => _isAutoBringIntoView;
            private set => SetProperty(ref _isAutoBringIntoView, value);
        }

        public virtual bool DisplayBackground => true;

        public virtual bool IsCollapsedWithAnimationCompleted
        {
            get => _isCollapsedWithAnimationCompleted;
            private set => SetProperty(ref _isCollapsedWithAnimationCompleted, value);
        }

        public DelegateCommand ExpandHeaderMouseDownCommand => _expandHeaderMouseDownCommand ??
            (_expandHeaderMouseDownCommand = new DelegateCommand(OnMouseDownCommand));

        public DelegateCommand LoadedCommand => _loadedCommand ??
            (_loadedCommand = new DelegateCommand(OnLoadedCommand));

        public DelegateCommand ExpandStartedCommand => _expandStartedCommand ??
            (_expandStartedCommand = new DelegateCommand(OnExpandStartedCommand));

        public DelegateCommand ExpandFinishedCommand => _expandFinishedCommand ??
            (_expandFinishedCommand = new DelegateCommand(OnExpandFinishedCommand));

        public DelegateCommand CollapseStartedCommand => _collapseStartedCommand ??
            (_collapseStartedCommand = new DelegateCommand(OnCollapseStartedCommand));

        public DelegateCommand CollapseFinishedCommand => _collapseFinishedCommand ??
            (_collapseFinishedCommand = new DelegateCommand(OnCollapseFinishedCommand));

        protected CollapsibleViewModel(IInstrumentCollapser collapser, IInstrumentModel instrumentModel)
        {
            _collapser = collapser;
            InstrumentModel = instrumentModel;
        }


        #region Overrides

        protected abstract void ExpandFinished();
        protected abstract Task FinishCollapseAsync();

        #endregion

        /// <summary>
        /// Used for the initial expand. Auto bring-into-view stays off until
        /// OnExpandFinishedCommand turns it back on.
        /// </summary>
        public async Task SetInitExpandStateAsync()
        {
            IsAutoBringIntoView = false;
            await ExpandAsync();
        }

        public async Task ExpandAsync(bool isUserExpandFilter = false)
        {
            // Does nothing when already expanded or when the collapser reports busy, and the
            // returned task then completes at once.
            if (IsCollapsed && !_collapser.IsBusy)
            {
                _isExpandInProgress = true;
                StartExpand(isUserExpandFilter);
                await SetIsCollapsedAsync(false);
            }
        }

        /// <summary>
        /// When the panel is already expanded it is only asked to scroll into view;
        /// RequestBringIntoView may be unset.
        /// </summary>
        public async Task ExpandOrScrollAsync(bool isUserExpandFilter = false)
        {
            if (IsCollapsed)
            {
                await ExpandAsync(isUserExpandFilter);

                return;
            }

            RequestBringIntoView?.Invoke();
        }

        public async Task CollapseAsync()
        {
            if (IsCollapsed)
            {
                return;
            }

            // The collapser is reset before the subclass collapse work runs and before IsCollapsed
            // flips.
            _collapser.ResetCurrent();
            StartCollapse();
            await SetIsCollapsedAsync(true).FreeContext();
        }

        /// <summary>
        /// Takes the same steps as CollapseAsync, but sets the collapsed state at once and releases
        /// any waiting expand or collapse without waiting for the view.
        /// </summary>
        public void FastCollapse()
        {
            if (IsCollapsed)
            {
                return;
            }

            _collapser.ResetCurrent();
            StartCollapse();
            SetIsFastCollapsed();
        }

        protected virtual void StartExpand(bool isUserExpandFilter)
        {
            // implement in inherited class if required
        }

        protected virtual void StartCollapse()
        {
            // implement in inherited class if required
        }

        public virtual void ParentPanelClosed()
        {
            // implement in inherited class if required
        }

        public virtual void ParentPanelOpened()
        {
            // implement in inherited class if required
        }

        public virtual void NavigateToFilterPanel()
        {
            IsParentPanelVisible = true;
        }

        public virtual void NavigateFromFilterPanel()
        {
            IsParentPanelVisible = false;
        }

        public virtual Task StartNavigateFromFilterPanelAsync(ButtonType navigateToButtonType)
        {
            return Task.CompletedTask;
        }

        protected virtual async Task SetIsCollapsedAsync(bool isCollapsed)
        {
            // Any earlier wait is completed first, so a collapse started mid-expand lets the
            // awaiting ExpandAsync return.
            ResetAnimationTask();
            IsCollapsed = isCollapsed;
            await WaitAnimationAsync();
        }

        private void SetIsFastCollapsed()
        {
            ResetAnimationTask();
            IsCollapsed = true;
            IsCollapsedWithAnimationCompleted = true;
            CompleteAnimation();
        }

        private void OnExpandFinishedCommand()
        {
            // The in-progress flag is cleared before the subclass hook, and then the awaiting
            // ExpandAsync is released.
            _isExpandInProgress = false;

            ExpandFinished();
            CompleteAnimation();
            IsAutoBringIntoView = true;
        }

        private async void OnCollapseFinishedCommand()
        {
            if (!_isExpandInProgress)
            {
                IsCollapsedWithAnimationCompleted = true;
            }

            // The awaiting CollapseAsync is released only after the subclass collapse work has
            // finished.
            await FinishCollapseAsync().KeepContext();
            CompleteAnimation();
        }

        private void ResetIsCollapsedWithAnimationCompleted()
        {
            // Only an expanded panel clears the flag; a collapsed one keeps its last value.
            if (!IsCollapsed)
            {
                IsCollapsedWithAnimationCompleted = false;
            }
        }

        private async Task WaitAnimationAsync()
        {
            await _animationTaskSource.Task.FreeContext();
        }

        private void ResetAnimationTask()
        {
            CompleteAnimation();
            // Continuations run asynchronously, so completing the source from a view command does
            // not run the awaiting caller's code inline inside that command.
            var options = TaskCreationOptions.RunContinuationsAsynchronously;
            _animationTaskSource = new TaskCompletionSource<bool>(options);
        }

        private void CompleteAnimation()
        {
            // TrySetResult tolerates a source that is already completed or absent.
            // AnimationFinished is raised on every call, including calls from ResetAnimationTask.
            _animationTaskSource?.TrySetResult(true);
            AnimationFinished?.Invoke();
        }

        private void OnLoadedCommand()
        {
            ResetIsCollapsedWithAnimationCompleted();
        }

        private void OnMouseDownCommand()
        {
            // A header click toggles the panel; an expand from here counts as a user expand.
            // Neither path is awaited.
            if (IsCollapsed)
            {
                ExpandAsync(true).DontAwaitLogError();

                return;
            }

            CollapseAsync().DontAwaitLogError();
        }

        private void OnCollapseStartedCommand()
        {
            // CollapseAsync returns at once if the panel is already collapsed, so a view-started
            // collapse after CollapseAsync does nothing more.
            CollapseAsync().DontAwaitLogError();
        }

        private async void OnExpandStartedCommand()
        {
            // ExpandAsync does nothing if the expand was already begun from code, because
            // IsCollapsed is already false. Either way the flag is reset afterwards.
            await ExpandAsync().KeepContext();
            ResetIsCollapsedWithAnimationCompleted();
        }
    }
}
