/*
 * Drives the layer properties instrument in the right panel. It offers an opacity slider, blend,
 * flip/rotate and scale controls for the current layer of the current image composer, and mask
 * commands that are delegated to the model. Events from the composer storage (current layer
 * changed, composer changed, layer enabled or disabled) reload the control values, expand or
 * collapse the panel, and toggle IsManipulationEnabled. Opacity changes and layer resets are
 * recorded in history as do/undo pairs keyed by layer id. StartExpand subscribes to mask changes
 * and slider resets, and StartCollapse releases them, so the two must stay paired.
 */
using TalleLin.UI.DataModels;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Common.Brush.ViewModels;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces.History;
using Common.Core.Interfaces.Instruments;
using Common.Core.Models.History;
using Common.Filters.Interfaces;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Events.FiltersCommandEvents;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Loggers;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Prism.Commands;
using Common.Settings;
using Common.Settings.FeaturesDiscoverability;
using Common.UI.Interfaces.MenuItems;
using Common.Web.Interfaces;
using Prism.Events;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels;
using FenteNo.Filters.ViewModels.Base;
using FenteNo.Filters.ViewModels.BaseEffects;
using TalleLin.UI.Models.Modes;
using TalleLin.UI.Models.RightPanel.Instruments;
using TalleLin.UI.ViewModels.LeftPanel.Layers;
using Common.Infrastructure.ApplicationEnvironment;

namespace TalleLin.UI.ViewModels.RightPanel.Instruments
{
	public class LayerInstrumentViewModel : InstrumentViewModel

	{
		/// <summary>
		/// The slider maximum, and the value a base layer's slider returns to on reset, as a
		/// percent.
		/// </summary>
		private const int _baseLayerDefaultOpacity = 100;
		/// <summary>
		/// Converts between the slider's percent and the layer's fraction: a layer opacity of 0.35
		/// shows as 35, and a slider value of 35 is stored as 0.35f.
		/// </summary>
		private const int _opacityMultiplier = 100;
		private const string _opacityText = "Opacity";
		private readonly LayerInstrumentModel _model;
		private readonly INavigationManager _navigationManager;
		private readonly IEditsManager _editsManager;
		private readonly IImageComposerStorage _imageComposerStorage;
		private readonly IEventAggregator _eventAggregator;
		private readonly IRightPanelStateReporter _rightPanelStateReporter;
		/// <summary>
		/// Only InvertFilterMask flips this. It is never read from the layer or reset here, so it
		/// counts only the inversions made through this view model.
		/// </summary>
		private bool _isMaskInverted;
		private InstrumentSliderModel _opacityModel;
		private LayerBlendModeViewModel _blendModeMenu;
		private bool _isManipulationEnabled;
		/// <summary>
		/// The last opacity percent loaded or applied through history. SetOpacityWithAnalytics uses
		/// it as the undo value, and ExpandFinished uses it to detect a slider that has drifted.
		/// </summary>
		private double _currentOpacity;
		private DelegateCommand _fillMaskCommand;
		private DelegateCommand _invertMaskCommand;
		private DelegateCommand _clearMaskCommand;
		private DelegateCommand _copyMaskCommand;
		private DelegateCommand _pasteMaskCommand;
		private DelegateCommand<bool?> _showMaskCommand;
		/// <summary>
		/// Set in ExpandFinished and released in StartCollapse.
		/// </summary>
		private SubscriptionToken _token;
		/// <summary>
		/// Set in StartExpand and released in StartCollapse.
		/// </summary>
		private SubscriptionToken _maskChangedToken;
		private readonly IExtensionsManager _extensionsManager;
		private readonly IPerformanceLogger _performanceLogger;
		private readonly IImageOperationManager _historyService;
		private readonly IHistoryNavigator _historyNavigator;
		/// <summary>
		/// Stays true until OnTabNavigated reports another tab. It decides whether a layer change
		/// may expand the panel and whether the AI background removal jump runs.
		/// </summary>
		private bool _isToolsTab;
		/// <summary>
		/// The tab to select on the next expand. NavigateToAllMasksAsync sets it to 2 and
		/// StartCollapse resets it to 0.
		/// </summary>
		private int _currentIndex;

		public override bool IsMaskingVisible => true;
		public override bool IsFilterChanged => true;
		public override bool IsFilterEnabled => true;

		public override bool IsQuickCompareVisible => false;

		public override string AdjustmentsTabHeader => TranslatorExtension.Translate("Properties");

		public override bool DisplayBackground => false;

		public bool IsManipulationEnabled
		{
			get => _isManipulationEnabled;
			set => SetProperty(ref _isManipulationEnabled, value);
		}

		public override PaintBrushSettingsViewModel PaintSettingsViewModel { get; }

		public bool IsInverted => _isMaskInverted;
		public bool IsNotInverted => !_isMaskInverted;
		public override NavigationToViewEnum MaskMode => NavigationToViewEnum.LayersFilterMasking;
		public override bool IsMaskVisible => _model.BrushSettings.IsMaskVisible;


		/// <summary>
		/// Each command is created once on first access. Fill has no CanExecute, so it is always
		/// enabled. Invert, clear and show need a current layer that has a mask, while the copy and
		/// paste predicates return false.
		/// </summary>
		public override DelegateCommand FillMaskCommand => _fillMaskCommand ??=
															new DelegateCommand(FillFilterMask);

		public override DelegateCommand InvertMaskCommand => _invertMaskCommand ??=
															new DelegateCommand(InvertFilterMask, IsMaskCommandCanExecute);

		public override DelegateCommand ClearMaskCommand => _clearMaskCommand ??=
															new DelegateCommand(ClearFilterMask, IsMaskCommandCanExecute);

		public override DelegateCommand CopyMaskCommand => _copyMaskCommand ??=
															new DelegateCommand(CopyFilterMask, IsMaskCopyCommandCanExecute);

		public override DelegateCommand PasteMaskCommand => _pasteMaskCommand ??=
															new DelegateCommand(PasteFilterMask, IsMaskPasteCommandCanExecute);

		public override DelegateCommand<bool?> ShowMaskCommand => _showMaskCommand ??=
															new DelegateCommand<bool?>(ShowMask, IsShowHideMaskCommandCanExecute);

		public LayerInstrumentViewModel(LayerInstrumentModel model,
			string parentPanelName,
			IInstrumentCollapser collapser,
			IEditsManager editsManager,
			IImageComposerStorage imageComposerStorage,
			PaintBrushSettingsViewModel settingsViewModel,
			INavigationManager navigationManager,
			IEventAggregator eventAggregator,
			ICommonSettings commonSettings,
			IRightPanelStateReporter rightPanelStateReporter,
			IToolsFiltersTabStateNotifier filtersTabStateNotifier,
			IExtensionsManager extensionsManager,
			IImageOperationManager historyService,
			IHistoryNavigator historyNavigator,
			IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper)
			: base(NavigationToViewEnum.LeftLayerTool, parentPanelName, collapser, model, commonSettings, featuresDiscoverabilityHelper, true)

		{
			_navigationManager = navigationManager;
			_editsManager = editsManager;
			_model = model;
			_historyService = historyService;
			_historyNavigator = historyNavigator;

			PaintSettingsViewModel = settingsViewModel;

			_imageComposerStorage = imageComposerStorage;
			// These handlers keep the controls and the expanded state in step with whichever
			// composer and layer is current.
			_imageComposerStorage.CurrentLayerChanged += OnCurrentLayerChanged;
			_imageComposerStorage.ComposerChanged += OnComposerChanged;
			_imageComposerStorage.LayerEnabled += OnLayerEnabled;
			_imageComposerStorage.LayerDisabled += OnLayerDisabled;

			_eventAggregator = eventAggregator;
			_rightPanelStateReporter = rightPanelStateReporter;
			_performanceLogger = LoggersFactory.CreatePerformanceLogger();
			filtersTabStateNotifier.TabNavigated += OnTabNavigated;

			// InitItems reads _imageComposerStorage, _historyService and _historyNavigator, so it
			// must run after they are assigned.
			InitItems();
			_isManipulationEnabled = true;
			_isToolsTab = true;

			_extensionsManager = extensionsManager;
		}

		/// <summary>
		/// Always navigates to the original tools first. When the new layer is enabled and the
		/// right panel is visible, the panel is expanded, or if already expanded it navigates to
		/// the layer tool, but only while the tools tab is active. Values are then reloaded, the
		/// mask is hidden and the mask commands are refreshed. With a null layer, only the
		/// manipulation flag changes, and it becomes false.
		/// </summary>
		private void OnCurrentLayerChanged(CurrentLayerChangedEventArgs e)
		{
			_navigationManager.NavigateToModuleAsync(NavigationToViewEnum.ImageOriginalTools);

			var currentLayer = _imageComposerStorage.CurrentImageComposer?.CurrentLayer;

			if (currentLayer != null && currentLayer.IsEnabled && _rightPanelStateReporter.IsRightPanelVisible())
			{
				if (_isToolsTab)
				{
					if (IsCollapsed)
						ExpandAsync(false).DontAwaitLogError();
					else
						_navigationManager.NavigateToModuleAsync(NavigationToViewEnum.LeftLayerTool);
				}

				InitValues();
				_model.HideMask();
				UpdateMaskCommand();
			}

			// A disabled layer cannot be edited, so an expanded panel collapses.
			if (currentLayer != null && !currentLayer.IsEnabled && !IsCollapsed)
				CollapseAsync().DontAwaitLogError();

			SetIsManipulationEnabled();
		}

		public override void SetDefaults()
		{

		}

		private void InitItems()
		{
			// Each menu gets the history service and navigator, so its own changes are recorded
			// and undoable.
			_blendModeMenu = new LayerBlendModeViewModel(_imageComposerStorage, _historyService, _historyNavigator);

			var flipRotateModeMenu = new LayerFlipRotateViewModel(_imageComposerStorage, _historyService, _historyNavigator);

			var scaleTypeButtons = new LayerScaleModeButtonsViewModel(_imageComposerStorage, _historyService, _historyNavigator);

			// SetOpacity applies a value without history, while SetOpacityWithAnalytics records an
			// undoable step. The slider range runs from 0 to _baseLayerDefaultOpacity.
			var opacityModelData = new InstrumentControlDataModel(0, _baseLayerDefaultOpacity, 50,
																  _opacityText, SetOpacity, SetOpacityWithAnalytics);

			_opacityModel = new InstrumentSliderModel(opacityModelData);

			Items.Add(new SliderViewModel(_opacityModel));
			Items.Add(new MarginItemViewModel(MarginItemsEnum.Small));
			Items.Add(_blendModeMenu);
			Items.Add(new MarginItemViewModel(MarginItemsEnum.Small));
			Items.Add(flipRotateModeMenu);
			Items.Add(new MarginItemViewModel(MarginItemsEnum.Large));
			Items.Add(scaleTypeButtons);

		}

		/// <summary>
		/// Turns off split compare, refreshes the mask commands, subscribes to mask changes and
		/// slider resets, and applies the pending tab index before the base expand runs.
		/// </summary>
		protected override void StartExpand(bool isUserExpandFilter)
		{
			_eventAggregator.GetEvent<SplitCompareEnabled>().Publish(false);
			RaisePropertyChanged(nameof(IsMaskingVisible));

			UpdateMaskCommand();
			_maskChangedToken = _eventAggregator.GetEvent<MaskChanged>().Subscribe(OnMaskChanged);

			_opacityModel.ValueReset += OnOpacityValueReset;

			// This must come before base.StartExpand so that the index 2 from
			// NavigateToAllMasksAsync takes effect when expanding from the collapsed state.
			CurrentTabIndex = _currentIndex;
			base.StartExpand(isUserExpandFilter);
		}

		private void OnMaskChanged() => UpdateMaskCommand();

		/// <summary>
		/// Only the commands whose predicates depend on the layer's mask are re-evaluated.
		/// </summary>
		private void UpdateMaskCommand()
		{
			InvertMaskCommand?.RaiseCanExecuteChanged();
			ClearMaskCommand?.RaiseCanExecuteChanged();
			ShowMaskCommand?.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Returns early without a current layer, leaving the controls unchanged.
		/// </summary>
		private void InitValues()
		{
			var layer = _imageComposerStorage.CurrentImageComposer?.CurrentLayer;
			if (layer == null) return;

			var selectedBlendMode = layer.GetBlendMode();
			_blendModeMenu.SetBlendMode(selectedBlendMode);

			// Example: a layer opacity of 0.6 gives _currentOpacity = 60, and the slider shows 60.
			_currentOpacity = layer.GetOpacity() * _opacityMultiplier;
			_opacityModel.SetValueModel(_currentOpacity);
		}

		protected override void ExpandFinished()
		{
			_eventAggregator.GetEvent<SplitCompareEnabled>().Publish(false);
			// While the AI background removal hint is pending, it stays on the original tools,
			// otherwise it goes to this instrument's Mode.
			_navigationManager.NavigateToModuleAsync(CommonSettings.Instance.NeedShowAiBgRemoval ? NavigationToViewEnum.ImageOriginalTools : Mode);

			// Reloads only when the slider no longer matches the last known opacity and a composer
			// exists.
			if (_currentOpacity.IsNotCloseTo(_opacityModel.Value) && _imageComposerStorage.CurrentImageComposer != null)
				InitValues();

			_token = _eventAggregator.GetEvent<FilterMaskingTabUnloaded>().Subscribe(OnMaskingUnloaded);
		}

		/// <summary>
		/// Snapshots the layer's adjustment state before the reset, so the undo step can restore it
		/// by id. A null or empty id records nothing.
		/// </summary>
		protected override void DeleteCommandExecute()
		{
			var layer = _imageComposerStorage.CurrentImageComposer?.CurrentLayer;
			var layerId = layer?.Id;
			var storedLayerPropertiesId = layer?.StoreAdjustmentLayerState();

			if (!string.IsNullOrEmpty(layerId))
			{
				async Task Action()
				{
					ResetLayer(layerId);
					await Task.CompletedTask;
				}

				async Task UndoAction()
				{
					RestoreLayer(layerId, storedLayerPropertiesId);
					await Task.CompletedTask;
				}

				_historyService.RecordAction(Action, UndoAction);
			}
		}

		protected override void CurrentTabChangedExecute()
		{

		}

		/// <summary>
		/// Clears the changed flag, leaves this instrument's view or any mask mode for the original
		/// tools, refreshes mask visibility and turns split compare back on.
		/// </summary>
		protected override async Task FinishCollapseAsync()
		{
			SetChanged(false);

			if (_navigationManager.IsCurrentModule(Mode) || MaskModesManager.Instance.IsMaskMode(_navigationManager.GetCurrentModule()))
			{
				await _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.ImageOriginalTools)
					.FreeContext();
			}

			RaisePropertyChanged(nameof(IsMaskVisible));
			_eventAggregator.GetEvent<SplitCompareEnabled>().Publish(true);
		}

		/// <summary>
		/// Lets the model finish with the edits manager, saves the composer state, drops the
		/// subscriptions made during expand and resets the pending tab.
		/// </summary>
		protected override void StartCollapse()
		{
			_model.StartCollapse(_editsManager);
			_imageComposerStorage?.CurrentImageComposer?.DumpState();

			_eventAggregator.GetEvent<MaskChanged>().Unsubscribe(_maskChangedToken);
			_eventAggregator.GetEvent<FilterMaskingTabUnloaded>().Unsubscribe(_token);
			_opacityModel.ValueReset -= OnOpacityValueReset;
			_currentIndex = 0;
		}

		protected override void QuickCompareCommandExecute(bool? isQuickCompare)
		{

		}

		/// <summary>
		/// Only a base layer is forced back to 100 percent, and other layers keep the slider's own
		/// reset value.
		/// </summary>
		private void OnOpacityValueReset()
		{
			if (_imageComposerStorage.CurrentImageComposer?.CurrentLayer?.IsBaseLayer == true)
				_opacityModel.SetValueModel(_baseLayerDefaultOpacity);
		}

		/// <summary>
		/// Applies a percent to the current layer without recording history and without touching
		/// _currentOpacity.
		/// </summary>
		private void SetOpacity(double newOpacity)
		{
			_opacityModel.SetValueModel(newOpacity);
			_imageComposerStorage.CurrentImageComposer?.CurrentLayer.SetOpacity((float)newOpacity / _opacityMultiplier);
		}

		/// <summary>
		/// The previous value is captured now, so undo returns to the opacity from before this
		/// change. A new value close to it records nothing. Both steps target the layer by id, so
		/// undo works even after the selection moves.
		/// </summary>
		private void SetOpacityWithAnalytics(double newOpacity)
		{
			var layer = _imageComposerStorage.CurrentImageComposer?.CurrentLayer;
			var previousOpacity = _currentOpacity;

			if (layer != null && newOpacity.IsNotCloseTo(previousOpacity))
			{
				async Task Action()
				{
					SetOpacity(newOpacity, layer.Id);
					await Task.CompletedTask;
				}

				async Task UndoAction()
				{
					SetOpacity(previousOpacity, layer.Id);
					await Task.CompletedTask;
				}

				_historyService.RecordAction(Action, UndoAction);
			}
		}

		/// <summary>
		/// Updates _currentOpacity and the slider only when that layer is current, and saves
		/// composer state only when the layer was found.
		/// </summary>
		private void SetOpacity(double newOpacity, string layerId)
		{
			// The lookup is by id, so replaying the step changes the layer it was recorded for,
			// not whichever layer is current.
			var layer = _imageComposerStorage.CurrentImageComposer?.GetLayerById(layerId);
			if (layer != null)
			{
				layer.SetOpacity((float)newOpacity / _opacityMultiplier);
				if (_imageComposerStorage.CurrentImageComposer?.CurrentLayer?.Id == layerId)
				{
					_currentOpacity = newOpacity;
					_opacityModel.SetValueModel(newOpacity);
				}
				_imageComposerStorage.CurrentImageComposer?.DumpState();
			}
		}

		/// <summary>
		/// Only a change to the current layer matters. An expanded panel leaves for the original
		/// tools and collapses.
		/// </summary>
		private void OnLayerDisabled(string layerId)
		{
			if (_imageComposerStorage.CurrentImageComposer.CurrentLayer?.Id == layerId)
			{
				if (!IsCollapsed)
				{
					_navigationManager.NavigateToModuleAsync(NavigationToViewEnum.ImageOriginalTools);
					CollapseAsync().DontAwaitLogError();
				}

				SetIsManipulationEnabled();
			}
		}

		/// <summary>
		/// Re-enabling the current layer expands a collapsed panel.
		/// </summary>
		private void OnLayerEnabled(string layerId)
		{
			if (_imageComposerStorage.CurrentImageComposer.CurrentLayer?.Id == layerId)
			{
				if (IsCollapsed)
					ExpandAsync(false).DontAwaitLogError();

				SetIsManipulationEnabled();
			}
		}

		/// <summary>
		/// A new composer has a different current layer, so the flag and the control values are
		/// both reloaded from it.
		/// </summary>
		private void OnComposerChanged(IImageComposer composer)
		{
			SetIsManipulationEnabled();
			InitValues();
		}

		private void SetIsManipulationEnabled()
		{
			var layer = _imageComposerStorage?.CurrentImageComposer?.CurrentLayer;
			// A missing layer or composer counts as disabled.
			IsManipulationEnabled = layer?.IsEnabled == true;
		}

		private void FillFilterMask()
		{
			_model.FillLayerMask();
		}

		private void CopyFilterMask()
		{
			_model.CopyLayerMask();
		}

		private void PasteFilterMask()
		{
			_model.PasteLayerMask();
		}

		private void ShowMask(bool? isShowMask)
		{
			// A null argument from the toggle is ignored.
			if (isShowMask != null)
			{
				_model.ShowHideMask(isShowMask.Value);
				RaisePropertyChanged(nameof(IsMaskVisible));
			}
		}

		private void InvertFilterMask()
		{
			_model.InvertLayerMask();
			// Flipped after the model call, then both bound properties are raised, since each is
			// derived from this field.
			_isMaskInverted = !_isMaskInverted;
			RaisePropertyChanged(nameof(IsInverted));
			RaisePropertyChanged(nameof(IsNotInverted));
		}

		/// <summary>
		/// When the masking tab closes while the panel is still expanded, it returns to this
		/// instrument's view.
		/// </summary>
		private void OnMaskingUnloaded()
		{
			RaisePropertyChanged(nameof(IsMaskVisible));
			if (!IsCollapsed)
				_navigationManager.NavigateToModuleAsync(Mode);
		}

		/// <summary>
		/// An async void event handler. It records which tab is active before it checks for the
		/// pending jump.
		/// </summary>
		private async void OnTabNavigated(ButtonType type)
		{
			_isToolsTab = type == ButtonType.Tools;
			await ShowLayerPropertiesAsync();
		}

		private async Task ShowLayerPropertiesAsync()
		{
			// A one-shot jump: the setting is cleared after the first navigation, so later tab
			// changes do nothing.
			if (_isToolsTab && CommonSettings.Instance.NeedShowAiBgRemoval)
			{
				await NavigateToAllMasksAsync();
				CommonSettings.Instance.NeedShowAiBgRemoval = false;
			}
		}

		private async Task NavigateToAllMasksAsync()
		{
			// Stored before expanding so that StartExpand applies it. If the panel is already
			// expanded, the tab is switched directly.
			_currentIndex = 2;

			if (IsCollapsed)
				await ExpandAsync(false);
			else
				CurrentTabIndex = _currentIndex;
		}

		private void ClearFilterMask()
		{
			_model.ClearLayerMask();
		}

		/// <summary>
		/// True only when a current layer exists and has a mask.
		/// </summary>
		private bool IsMaskCommandCanExecute()
		{
			var layer = _imageComposerStorage?.CurrentImageComposer?.CurrentLayer;
			if (layer == null)
				return false;

			return layer.HasMask;
		}

		private bool IsShowHideMaskCommandCanExecute(bool? isShowMask)
		{
			return IsMaskCommandCanExecute();
		}

		private bool IsMaskCopyCommandCanExecute()
		{
			return false;
		}

		private bool IsMaskPasteCommandCanExecute()
		{
			return false;
		}

		public override ObservableCollection<ICommonMenuItem> GetContextMenu()
		{
			return new ObservableCollection<ICommonMenuItem>();
		}

		/// <summary>
		/// Does nothing if the layer is gone. Otherwise it navigates to the original tools around
		/// the reset, reloads the controls, returns to the previous module, hides the mask and
		/// saves the composer state.
		/// </summary>
		private void ResetLayer(string layerId)
		{
			var imageComposer = _imageComposerStorage.CurrentImageComposer;
			var layer = imageComposer?.GetLayerById(layerId);

			if (layer != null)
			{
				_performanceLogger?.WriteRenderHighLogStart($"{NameOriginal}::Reset");
				_navigationManager.NavigateToModuleAsync(NavigationToViewEnum.ImageOriginalTools);
				layer.ResetLayerProperties();
				InitValues();
				_navigationManager.NavigateToPreviousModuleAsync();
				_model.HideMask();
				RaisePropertyChanged(nameof(IsMaskVisible));
				UpdateMaskCommand();
				imageComposer.DumpState();
			}
		}

		/// <summary>
		/// Mirrors ResetLayer, but restores the snapshot id taken in DeleteCommandExecute instead
		/// of resetting.
		/// </summary>
		private void RestoreLayer(string layerId, string storedLayerPropertiesId)
		{
			var imageComposer = _imageComposerStorage.CurrentImageComposer;
			var layer = imageComposer?.GetLayerById(layerId);

			if (layer != null)
			{
				_navigationManager.NavigateToModuleAsync(NavigationToViewEnum.ImageOriginalTools);
				layer.RestoreAdjustmentLayerState(storedLayerPropertiesId);
				InitValues();
				_navigationManager.NavigateToPreviousModuleAsync();
				_model.HideMask();
				RaisePropertyChanged(nameof(IsMaskVisible));
				UpdateMaskCommand();
				imageComposer.DumpState();
			}
		}
	}
}
