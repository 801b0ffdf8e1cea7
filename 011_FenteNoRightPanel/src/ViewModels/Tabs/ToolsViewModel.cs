/*
 * Runs the tools tab, where each edit may be an ITool that must enter tool mode while selected and
 * exit it when it is left. On navigation, the last used tool or else the first edit is entered,
 * and the initial state is stored so that Discard can restore it. Exit keeps the changes and sends
 * a save analytics event. Leaving the panel dumps the composer state unless a discard set the skip
 * flag, and every filter update reports whether any edit has changed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Mediators;
using Common.Settings;
using Prism.Commands;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;
using FenteNo.Filters.DataModels.PanelItems;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;

namespace FenteNo.RightPanel.ViewModels.Tabs
{
    public class ToolsViewModel : EditsViewModel
    {
        private readonly IImageComposerStorage _composerStorage;
        private readonly IRightPanelNavigationModel _rightPanelNavigationModel;
        private readonly IToolsStateReporter _toolsStateReporter;
        private IEditFilterView _selectedEdit;
        /// <summary>
        /// Kept across visits so that OnNavigateTo reopens the tool used last.
        /// </summary>
        private IEditFilterView _lastSelectedTool;
        /// <summary>
        /// Discard sets this flag so that the following NavigateFromPanel skips DumpState.
        /// OnNavigateTo clears it again.
        /// </summary>
        private bool _ignoreDumpState;

        public override IEditFilterView SelectedEdit
        {
            get => _selectedEdit;
            set
            {
                // The old value is captured before SetProperty so that the previous tool can be
                // taken out of tool mode.
                IEditFilterView oldSelectEdit = _selectedEdit;
                SetProperty(ref _selectedEdit, value);
                OnSelectedEditChanged(oldSelectEdit, value);
            }
        }

        /// <summary>
        /// False when Edits is null or has at most one entry.
        /// </summary>
        public bool TabsVisible => Edits?.Count > 1;

        public ToolsViewModel(
            IButtonInfo buttonInfo,
            IFiltersFactory filtersFactory,
            IImageComposerStorage imageComposerStorage,
            IInstrumentCollapser collapser,
            IToolsFiltersTabStateReporter tabStateReporter,
            IDispatcher dispatcher,
            IFiltersAvailabilityProvider filtersAvailabilityProvider,
            IRightPanelNavigationModel rightPanelNavigationModel,
            IToolsStateReporter toolsStateReporter,
            IModeManager modeManager,
            IPluginHelper pluginHelper,
            EffectAnalyticsTracker effectAnalyticsTracker,
            ICommonSettings settings) : base(buttonInfo, filtersFactory, imageComposerStorage,
                collapser, tabStateReporter, dispatcher, filtersAvailabilityProvider,
                rightPanelNavigationModel, modeManager, pluginHelper, effectAnalyticsTracker, settings)
        {
            _composerStorage = imageComposerStorage;
            _toolsStateReporter = toolsStateReporter;
            _rightPanelNavigationModel = rightPanelNavigationModel;
        }

        public override void OnNavigateTo()
        {
            base.OnNavigateTo();

            _ignoreDumpState = false;

            // The backing field is set directly, which bypasses the setter. No previous tool is
            // exited and no SelectedEdit notification is raised; EnterToolMode below enters the
            // tool instead.
            _selectedEdit = _lastSelectedTool ?? Edits.FirstOrDefault();
            // The snapshot is retaken on every arrival, and DiscardCommandExecuteAsync restores
            // it.
            StoreInitialState();
            RaisePropertyChanged("TabsVisible");
            UpdateButtonsState();
            EnterToolMode(_selectedEdit);
        }

        protected override void OnFilterUpdated()
        {
            base.OnFilterUpdated();
            UpdateButtonsState();
        }

        protected override void NavigateFromPanel()
        {
            base.NavigateFromPanel();
            // After a discard, the restored state is not dumped; otherwise the current composer's
            // state, if there is a composer, is dumped when the panel is left.
            if (!_ignoreDumpState)
            {
                _composerStorage.CurrentImageComposer?.DumpState();
                _ignoreDumpState = false;
            }
        }

        private void OnSelectedEditChanged(IEditFilterView oldTab, IEditFilterView newTab)
        {
            // Reselecting the same edit does not exit its tool, but EnterToolMode below still runs
            // for it again.
            if (!ReferenceEquals(oldTab, newTab) && oldTab?.Data is ITool oldTool)
            {
                // Passing false means switching tools keeps the old tool's changes.
                oldTool.ExitToolMode(false);
            }

            EnterToolMode(newTab);

            _lastSelectedTool = newTab;
        }

        private void EnterToolMode(IEditFilterView tab)
        {
            if (tab?.Data is ITool toolVm)
            {
                toolVm.EnterToolMode();
            }
        }

        private void ExitToolMode(bool discardChanges)
        {
            if (SelectedEdit?.Data is ITool tool)
            {
                tool.ExitToolMode(discardChanges);
            }
        }

        private void UpdateButtonsState()
        {
            // Buttons are available only when the selected edit's filter has changed; no selection
            // or no data counts as unchanged.
            ToolButtonsAvailable = SelectedEdit?.Data?.IsFilterChanged ?? false;
            // The result is null only when Edits is null, and then nothing is reported. Otherwise
            // the first edit's filter type is reported together with whether any edit has changed.
            bool? localChanged = Edits?.Any(x => x.Data.IsFilterChanged);
            if (localChanged != null)
            {
                _toolsStateReporter.RaiseStateChanged(Edits.FirstOrDefault().Data.FilterType, localChanged.Value);
            }
        }

        protected override void ExitModeCommandExecute()
        {
            // Tool mode is left with changes kept before the analytics event is sent and the tab
            // is exited.
            ExitToolMode(false);
            if (SelectedEdit.Data is ITool tool)
            {
                tool.SendSaveAnalyticEvent();
            }

            _rightPanelNavigationModel.ExitToolsTab();
            UpdateButtonsState();
        }

        protected override async Task DiscardCommandExecuteAsync()
        {
            // Set first, so that leaving the panel during this discard does not dump the state
            // that is about to be restored.
            _ignoreDumpState = true;
            // The tool drops its changes before the stored initial state is restored.
            ExitToolMode(true);
            await RestoreInitialStateAsync();

            _rightPanelNavigationModel.ExitToolsTab();

            UpdateButtonsState();
        }
    }
}
