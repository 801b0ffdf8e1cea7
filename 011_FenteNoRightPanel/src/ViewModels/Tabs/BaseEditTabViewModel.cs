using System;
using System.Threading.Tasks;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.Commands;
using Prism.Commands;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Tabs;

namespace FenteNo.RightPanel.ViewModels.Tabs
{
    /// <summary>
    /// Represents base edit tab view model.
    /// </summary>
    public class BaseEditTabViewModel : ObservableItem, IEditTabViewModel
    {
        #region Fields

        /// <summary>
        /// The image composer storage.
        /// </summary>
        private readonly IImageComposerStorage _composerStorage;

        /// <summary>
        /// The instrument storage.
        /// </summary>
        private readonly ICurrentInstrumentStorage _instrumentStorage;

        /// <summary>
        /// The tool filters tab state reporter.
        /// </summary>
        private readonly IToolsFiltersTabStateReporter _toolsFiltersTabStateReporter;

        #endregion

        #region Backing Fields

        private bool _toolButtonsAvailable;

        /// <summary>
        /// Backs <see cref="SelectedEdit"/> property.
        /// </summary>
        private IEditFilterView _selectedEdit;

        /// <summary>
        /// Backs <see cref="ExitModeCommand"/> property.
        /// </summary>
        private DelegateCommand _exitModeCommand;

        /// <summary>
        /// Backs <see cref="DiscardCommand"/> property.
        /// </summary>
        private AsyncCommand _discardCommand;

        /// <summary>
        /// Filter Name
        /// </summary>
        private string _editId;

        /// <summary>
        /// Start State
        /// </summary>
        private string _initialEditStateId;

        #endregion

        #region Events

        /// <summary>
        /// Occurs after <see cref="IsHighlighted"/> property value changed.
        /// </summary>
        public event Action HighlightChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the type name.
        /// </summary>
        public string TypeName { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        public ButtonType Type { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is highlighted.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is highlighted; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsHighlighted { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is masking available.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is masking available; otherwise, <c>false</c>.
        /// </value>
        public virtual bool MaskingAvailable => false;

        /// <summary>
        /// Indicates whether the current panel is the tools panel
        /// </summary>
        public virtual bool IsToolsTab => false;

        /// <summary>
        /// Gets the back title.
        /// </summary>
        public string BackTitle { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is panel visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is panel visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsPanelVisible { get; private set; }

        /// <summary>
        /// Occurs on visibility change.
        /// </summary>
        public event Action<bool> VisibilityChanged;

        #endregion

        #region Commands

        /// <summary>
        /// Gets the exit mode command.
        /// </summary>
        public DelegateCommand ExitModeCommand => _exitModeCommand ??
            (_exitModeCommand = new DelegateCommand(ExitModeCommandExecute));

        /// <summary>
        /// Gets the discard command.
        /// </summary>
        public AsyncCommand DiscardCommand => _discardCommand ??
            (_discardCommand = new AsyncCommand(DiscardCommandExecuteAsync));

        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether [tool buttons available].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [tool buttons available]; otherwise, <c>false</c>.
        /// </value>
        public bool ToolButtonsAvailable
        {
            get { return _toolButtonsAvailable; }
            set
            {
                // Raises a property change notification only when the value actually changes.
                SetProperty(ref _toolButtonsAvailable, value);
            }
        }

        /// <summary>
        /// Gets or sets the selected edit.
        /// </summary>
        /// <value>
        /// The selected edit.
        /// </value>
        public virtual IEditFilterView SelectedEdit
        {
            get => _selectedEdit;
            // Setting a different edit changes the id that StoreInitialState captures next time.
            set => SetProperty(ref _selectedEdit, value);
        }

        #region Constructors

        /// <summary>
        ///     Initializes new instance of <see cref="BaseEditTabViewModel"/> class.
        /// </summary>
        public BaseEditTabViewModel(IImageComposerStorage composerStorage,
                                    ICurrentInstrumentStorage instrumentStorage,
                                    string typeName,
                                    IToolsFiltersTabStateReporter toolsFiltersTabStateReporter,
                                    ButtonType type)
            : this(typeName, type, typeName)
        {
            // Runs after the chained constructor, so TypeName and Type are assigned twice with the
            // same values; BackTitle keeps the untranslated typeName.
            _composerStorage = composerStorage;
            _instrumentStorage = instrumentStorage;
            _toolsFiltersTabStateReporter = toolsFiltersTabStateReporter;
            TypeName = typeName.Translate();
            Type = type;
            // The notification fires only if the constructor chain left the field at something
            // other than false, which it never does.
            ToolButtonsAvailable = false;
            // The handler is attached here and never detached in this class, so the composer
            // storage keeps this instance reachable while it lives.
            _composerStorage.CurrentLayerChanged += OnCurrentLayerChanged;
        }

        /// <summary>
        /// Does nothing by default; derived tabs supply the exit behaviour used by ExitModeCommand.
        /// </summary>
        protected virtual void ExitModeCommandExecute()
        {
        }

        /// <summary>
        /// Completes immediately by default; derived tabs supply the discard behaviour used by
        /// DiscardCommand.
        /// </summary>
        protected virtual Task DiscardCommandExecuteAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        ///     Initializes new instance of <see cref="BaseEditTabViewModel"/> class.
        /// </summary>
        public BaseEditTabViewModel(string typeName, ButtonType type, string backTitle)
        {
            // This overload leaves the composer storage, instrument storage and tab state reporter
            // null, so StoreInitialState, RestoreInitialStateAsync, OnNavigateTo and every panel
            // visibility change throw NullReferenceException unless a derived class overrides
            // them.
            TypeName = typeName.Translate();
            BackTitle = backTitle;
            Type = type;
        }

        #endregion

        /// <summary>
        /// Sets the current layer.
        /// </summary>
        /// <param name="layerInfo">The layer information.</param>
        public virtual void SetCurrentLayer(LayerInfo layerInfo)
        {
        }

        /// <summary>
        /// Starts the refine mask mode.
        /// </summary>
        public virtual void StartRefineMaskMode()
        {
        }

        /// <summary>
        /// Exits the tool mode.
        /// </summary>
        public virtual void ExitToolMode()
        {
        }

        /// <summary>
        /// Method that should be invoked when user navigating to this tab.
        /// </summary>
        /// <returns></returns>
        public virtual async Task OnNavigateToModuleAsync(NavigationToViewEnum currentMode)
        {
            // Ends immediately; derived tabs override this for asynchronous work on entry.
            await Task.CompletedTask.FreeContext();
        }

        /// <summary>
        /// Called when [navigate to].
        /// </summary>
        public virtual void OnNavigateTo()
        {
            // Every entry into the tab shows its panel and tells the reporter, even if the panel
            // had been closed before.
            SetPanelVisibility(true);

            // Clear history
            _initialEditStateId = null;
            _editId = null;

            // Reports navigation last, after visibility is set and the stored ids are cleared.
            _toolsFiltersTabStateReporter.RaiseTabNavigated(Type);
        }

        /// <summary>
        /// Called when [navigate from].
        /// </summary>
        public virtual Task StartNavigateFromAsync(ButtonType navigateToButtonType)
        {
            // Completes immediately by default; derived tabs can do asynchronous cleanup before
            // leaving toward the given button type.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Called when user navigate from this tab.
        /// </summary>
        public virtual void OnNavigateFrom()
        {
            // Leaving the tab hides its panel but keeps the stored edit ids until the next
            // OnNavigateTo.
            SetPanelVisibility(false);
        }

        /// <summary>
        /// User closed panel action.
        /// </summary>
        public virtual void PanelClosed()
        {
            SetPanelVisibility(false);
        }

        /// <summary>
        /// User opened panel action.
        /// </summary>
        public virtual void PanelOpened()
        {
            SetPanelVisibility(true);
        }

        /// <summary>
        /// Called when [highlight changed].
        /// </summary>
        protected void OnHighlightChanged()
        {
            // Raised only when a derived class calls this; setting IsHighlighted here does not
            // raise it by itself.
            HighlightChanged?.Invoke();
        }

        /// <summary>
        /// Called when [current layer changed].
        /// </summary>
        /// <param name="e">The <see cref="CurrentLayerChangedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnCurrentLayerChanged(CurrentLayerChangedEventArgs e)
        {
        }

        /// <summary>
        /// Creates the filters view.
        /// </summary>
        public virtual void CreateFiltersView()
        {
        }

        /// <summary>
        /// Stores the initial state.
        /// </summary>
        protected void StoreInitialState()
        {
            IImageComposer composer = _composerStorage.CurrentImageComposer;
            _editId = GetCurrentEditId();
            // With no composer or no edit id there is nothing to snapshot, so _initialEditStateId
            // keeps its previous value, which is null after OnNavigateTo.
            if (composer is not null && !string.IsNullOrEmpty(_editId))
            {
                // Stores the selected edit's full state on the current layer; the returned id is
                // what RestoreInitialStateAsync later hands back to restore exactly this snapshot.
                _initialEditStateId = _composerStorage.CurrentImageComposer.CurrentLayer.StoreEditFully(_editId);
            }
        }

        protected async Task RestoreInitialStateAsync()
        {
            IImageComposer composer = _composerStorage.CurrentImageComposer;

            // Restores only when both the edit id and a stored state id exist, so calling this
            // without a prior StoreInitialState, or after OnNavigateTo cleared them, does nothing.
            if(composer is not null && !string.IsNullOrEmpty(_editId) && !string.IsNullOrEmpty(_initialEditStateId))
            {
                await composer.CurrentLayer.RestoreEditFullyAsync(_editId, _initialEditStateId);
                // Called only after the layer's edit state has been replaced by the restore, never
                // when the guard skips it.
                composer.DumpState(false);
            }
        }

        private string GetCurrentEditId()
        {
            // The selected edit takes precedence; the current masking instrument's edit id is used
            // only when no edit is selected or its EditId is null.
            var editId = SelectedEdit?.EditId;
            if (editId is not null)
            {
                return editId;
            }

            // The null-conditional matters because the three-argument constructor never assigns
            // _instrumentStorage; the result is null when neither source yields an id.
            IInstrumentModel maskingInstrument = _instrumentStorage?.CurrentMaskingInstrument;
            return maskingInstrument?.EditId;
        }

        private void SetPanelVisibility(bool isPanelVisible)
        {
            // The property is assigned without a change notification and VisibilityChanged is not
            // raised here; the reporter receives the new value.
            IsPanelVisible = isPanelVisible;
            _toolsFiltersTabStateReporter.SetPanelVisibility(IsPanelVisible);
        }
    }
}
