/*
 * Runs the masking side panel. It is a tabbed frame whose default tab lists all masks and whose
 * second tab is the brush tab, plus a context menu that adds an adjustment layer and opens a
 * brush, gradient or luminosity editor on it. Events from the tab navigator and mask navigator
 * move CurrentTab, while the composer storage and the event aggregator decide whether adding a
 * mask is enabled. While a mask editor is open, the current layer's HasMaskChanged is subscribed
 * so HasMask follows it. Discard either removes a layer just created from the menu or restores the
 * layer's initial mask through the brush history manager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Logics.Special;
using Common.ImageProcessing.Primitives;
using Common.Localizer.Helpers;
using Common.UI.DataModels;
using Common.UI.DataModels.Abstract;
using Common.UI.Interfaces.MenuItems;
using Common.Web.Helpers;
using Prism.Commands;
using Prism.Events;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.Filters.Tabs;
using FenteNo.Filters.Tabs.Buttons;
using TalleLin.UI.Helpers;
using TalleLin.UI.ViewModels.LeftPanel.Layers;
using TalleLin.UI.ViewModels.RightPanel.Masking;
using TalleLin.UI.ViewModels.RightPanel.Masking.Tabs;
using Common.Infrastructure.Events.FiltersCommandEvents;

namespace TalleLin.UI.ViewModels;

/// <summary>
/// The base class receives the tab navigator and composer storage, and the _composerStorage field
/// used below belongs to it. The tabs it can switch between come from GetTabButtons.
/// </summary>
public class MaskingViewModel : TabbedFrameViewModel<BaseMaskingTabContent>
{
	//---------------------------------------------------------------------------------------------
	// Constants
	//---------------------------------------------------------------------------------------------

	private const string _disabledMaskingHint = "Masking is available for Essentials and Creative tools only";

	
	//---------------------------------------------------------------------------------------------
	// Fields
	//---------------------------------------------------------------------------------------------
	
	#region Fields
	
	private readonly IEventAggregator _eventAggregator;
	/// <summary>
	/// The all-masks tab, taken from the first tab button. IsDefaultTab compares CurrentTab with
	/// it, and back, discard and current-layer changes return to it.
	/// </summary>
	private readonly BaseMaskingTabContent _defaultTab;
	private readonly MaskingTabNavigator _tabNavigator;
	private readonly IMaskNavigator _maskNavigator;
	private readonly AllMasksTabViewModel _allMasksTabViewModel;
	private readonly IBrushHistoryManager _brushHistoryManager;
	
	private readonly List<ITabButton<BaseMaskingTabContent>> _tabButtons;
	
	/// <summary>
	/// The tab that was current before the last Navigated event, which OnBackNavigated goes back
	/// to. It is null until the first navigation.
	/// </summary>
	private BaseMaskingTabContent _previousTab;
	private DelegateCommand<bool?> _isVisibleChangedCommand;
	private DelegateCommand _discardCommand;
	private ObservableCollection<ICommonMenuItem> _menuItems;
	private bool _isMaskingAvailable;
	/// <summary>
	/// True from AddMaskingLayer creating a layer until a mask tab opens on an existing layer or a
	/// discard; it decides whether discard removes the layer or restores its mask.
	/// </summary>
	private bool _isNewLayer;
	private bool _hasMask;
	#endregion
	
	
	/// <summary>
	/// Set when the selected image changes and cleared when the storage reports a composer change.
	/// While it is set, IsAddMaskEnabled is false, so the add-mask actions are off between the two
	/// events.
	/// </summary>
	private bool _isComposerLoading;

	//---------------------------------------------------------------------------------------------
	// Life Cycle
	//---------------------------------------------------------------------------------------------

	#region Life Cycle

	public MaskingViewModel(IEventAggregator eventAggregator, IDispatcher uiDispatcher, MaskingTabNavigator tabNavigator,
		IMaskNavigator maskNavigator, IImageComposerStorage composerStorage,
		 AllMasksTabViewModel allMasksTabViewModel, BrushTabViewModel brushTabViewModel,
		 IBrushHistoryManager brushHistoryManager)
		: base(uiDispatcher, tabNavigator, composerStorage)
	{
		_tabNavigator = tabNavigator;
		_maskNavigator = maskNavigator;
		

		_tabButtons = new List<ITabButton<BaseMaskingTabContent>>();

		var allMasksTabButtonViewModel = new AllMasksTabButtonViewModel(allMasksTabViewModel);
		var brushTabButtonViewModel = new BrushTabButtonViewModel(brushTabViewModel);

		// The order of these adds is the tab order, and the first button supplies the default tab.
		_tabButtons.Add(allMasksTabButtonViewModel);
		_tabButtons.Add(brushTabButtonViewModel);
		_defaultTab = _tabButtons?.First()?.GetTab();

		

		// Navigation from both navigators and the create, AI-mask and invert actions are routed to
		// this view model's handlers.
		_tabNavigator.Navigated += OnNavigated;
		_tabNavigator.BackNavigated += OnBackNavigated;
		_maskNavigator.NavigateMaskTab += OnNavigateMaskTab;
		_maskNavigator.NavigateAllMasksTab += OnNavigateAllMasksTab;
		_maskNavigator.CreateMaskAction += OnCreateMask;
		_maskNavigator.CreateAIMaskAction += OnCreateAIMask;
		_maskNavigator.InvertLayerMaskAction += OnInvertLayerMask;

		_eventAggregator = eventAggregator;
		_allMasksTabViewModel = allMasksTabViewModel;
		_brushHistoryManager = brushHistoryManager;
		
		// A selected-image change marks the composer as loading until ComposerChanged fires.
		_eventAggregator.GetEvent<MaskingAvailabilityChangedEvent>().Subscribe(OnMaskingAvailabilityChanged);

		_eventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged);

		composerStorage.CurrentLayerChanged += OnCurrentLayerChanged;
		composerStorage.ComposerChanged += OnComposerChanged;
		CurrentTab = _defaultTab;
	}

	protected override List<ITabButton<BaseMaskingTabContent>> GetTabButtons()
	{
		return _tabButtons;
	}

	/// <summary>
	/// The current tab is told it was navigated to only if the frame is already visible when
	/// loaded.
	/// </summary>
	protected override void OnLoaded(Frame mainFrame)
	{
		base.OnLoaded(mainFrame);

		if (mainFrame.IsVisible)
		{
			CurrentTab.OnNavigateTo();
		}
	}

	/// <summary>
	/// Detaches HasMaskChanged from the current layer before returning to the all-masks tab, so
	/// HasMask stops following the edited layer.
	/// </summary>
	protected override void BackCommandExecute()
	{
		UnsubscribeCurrentLayerEvents();
		_allMasksTabViewModel?.GetModeName();
		SetDefaultTab();
	}


	#endregion


	//---------------------------------------------------------------------------------------------
	// Properties
	//---------------------------------------------------------------------------------------------
	
	#region Properties

	public override string BackTitle
	{
		// The translated type name of the current tab. OnNavigated raises its change notification.
		get => CurrentTab.TypeName.Translate();
	}

	public override bool IsBackButtonVisible => !IsDefaultTab();

	/// <summary>
	/// Needs masking to be available, the all-masks tab to be shown and no composer load in
	/// progress. OnFrameContentChanged, OnMaskingAvailabilityChanged, OnComposerChanged and
	/// OnSelectedImageModelChanged each raise its change notification.
	/// </summary>
	public bool IsAddMaskEnabled => IsMaskingAvailable && IsDefaultTab() && !_isComposerLoading;

    public bool IsExpandedByDefault { get; set; }

    /// <summary>
    /// Built on the first read and reused after that.
    /// </summary>
    public ObservableCollection<ICommonMenuItem> MenuItems =>
	    _menuItems ??= CreateContextMenuItems();

	public DelegateCommand<bool?> IsVisibleChangedCommand =>
		_isVisibleChangedCommand ??= new DelegateCommand<bool?>(IsVisibleChangedCommandExecute);

	public DelegateCommand DiscardCommand => _discardCommand ??= new DelegateCommand(DiscardCommandExecute);
	public string DisabledMaskingHint { get => _disabledMaskingHint.Translate(); }

    public bool IsMaskingAvailable
    {
        get => _isMaskingAvailable;
        set => SetProperty(ref _isMaskingAvailable, value);
    }

    public bool HasMask 
    {
        get => _hasMask; 
        set => SetProperty(ref _hasMask, value); 
    }

    #endregion

	//---------------------------------------------------------------------------------------------
	// Event Handels
	//---------------------------------------------------------------------------------------------
	
	#region Event Handels

	private void IsVisibleChangedCommandExecute(bool? isVisible)
	{
		// Only false publishes the unloaded event; true and null are ignored.
		if (isVisible is false)
		{
			_eventAggregator.GetEvent<FilterMaskingTabUnloaded>().Publish();
		}
	}

	/// <summary>
	/// Keeps the tab being left so that a back navigation can return to it.
	/// </summary>
	private void OnNavigated(BaseMaskingTabContent tab)
	{
		_previousTab = CurrentTab;
		CurrentTab = tab;

		RaisePropertyChanged(nameof(BackTitle));
	}

	private void OnCurrentLayerChanged(CurrentLayerChangedEventArgs obj) => SetDefaultTab();

	/// <summary>
	/// Goes back by navigating to the saved previous tab rather than popping a history.
	/// </summary>
	private void OnBackNavigated()
	{
		_tabNavigator.Navigate(_previousTab);
	}

	protected override void OnFrameContentChanged()
	{
		RaisePropertyChanged(nameof(IsAddMaskEnabled));
	}

	/// <summary>
	/// Back entries are never cleared on a tab switch.
	/// </summary>
	protected override bool NeedClearBackEntries(BaseMaskingTabContent oldTab, BaseMaskingTabContent newTab)
	{
		return false;
	}

	#endregion

	//---------------------------------------------------------------------------------------------
	// Methods
	//---------------------------------------------------------------------------------------------
	
	#region Methods

	private bool IsDefaultTab() => CurrentTab == _defaultTab;

	private void SetDefaultTab()
	{
		CurrentTab = _defaultTab;
	}

	private void OnMaskingAvailabilityChanged(bool isMaskingAvailable)
	{
		IsMaskingAvailable = isMaskingAvailable;
		RaisePropertyChanged(nameof(IsAddMaskEnabled));
	}

	/// <summary>
	/// Opening a mask editor on an existing layer clears _isNewLayer, so a later discard restores
	/// the mask instead of removing the layer. Only the brush and the two gradient views count as
	/// mask navigation. For those, the composer's current layer is subscribed so HasMask follows
	/// it; any other view value opens nothing.
	/// </summary>
	private void OnNavigateMaskTab(NavigationToViewEnum viewMode, bool doSubtract)
	{
		_isNewLayer = false;
		var isMaskNavigation = true;
		switch (viewMode)
		{
			case NavigationToViewEnum.BrushMask:
				_allMasksTabViewModel.ShowBrush(doSubtract);
				break;

			case NavigationToViewEnum.LinearGradientMask:
				_allMasksTabViewModel.ShowLinearGradient(doSubtract);
				break;

			case NavigationToViewEnum.RadialGradientMask:
				_allMasksTabViewModel.ShowRadialGradient(doSubtract);
				break;

			default:
				isMaskNavigation = false;
				break;
		}

		if (isMaskNavigation && _composerStorage.CurrentImageComposer != null)
		{
			SubscribeLayerEvents(_composerStorage.CurrentImageComposer.CurrentLayer);
		}
	}

	private void OnNavigateAllMasksTab()
	{
		if (!IsDefaultTab())
		{
			SetDefaultTab();
		}
	}

	#endregion

	/// <summary>
	/// The menu lists brush, linear gradient and radial gradient, then a separator and luminosity.
	/// Each entry's command adds a layer first and then opens the matching editor.
	/// </summary>
	private ObservableCollection<ICommonMenuItem> CreateContextMenuItems()
	{
		var items = new ObservableCollection<ICommonMenuItem>
		{
			CreateMenuItem("Brush", new BitmapImage(new Uri("pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/brush@2x.png")), ShowBrushCommand),
			CreateMenuItem("Linear Gradient", new BitmapImage(new Uri("pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/lGradient@2x.png")), ShowLinearGradientCommand),
			CreateMenuItem("Radial Gradient", new BitmapImage(new Uri("pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/rGradient@2x.png")), ShowRadialGradientCommand),
			new MenuSeparator(),
			CreateMenuItem("Luminosity", new BitmapImage(new Uri("pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/luminosity@2x.png")), ShowLuminosityCommand),
		};
		_menuItems = items;
		return items;
	}

	private void ShowBrushCommand()
	{
		// The layer is created before the editor opens, so the brush edits the new layer. The
		// false passed here takes the place of the doSubtract flag that OnNavigateMaskTab
		// forwards.
		AddMaskingLayer(LayerMaskingType.None);
		
		_allMasksTabViewModel.ShowBrush(false);
		Analytics.Send(AnalyticsEventsEnum.TalkingData_Masking, "Brush");
	}

	private void ShowLinearGradientCommand()
	{
		AddMaskingLayer(LayerMaskingType.None);

		_allMasksTabViewModel.ShowLinearGradient(false);
		Analytics.Send(AnalyticsEventsEnum.TalkingData_Masking, "Linear");
	}

	private void ShowRadialGradientCommand()
	{
		AddMaskingLayer(LayerMaskingType.None);
		
		_allMasksTabViewModel.ShowRadialGradient(false);
		Analytics.Send(AnalyticsEventsEnum.TalkingData_Masking, "Radial");
	}

	private void ShowLuminosityCommand()
	{
		// Luminosity is the only menu entry that creates its layer with a masking type other than
		// None.
		AddMaskingLayer(LayerMaskingType.Luminosity);
		
		_allMasksTabViewModel.ShowLuminosityCommandExecute();
		Analytics.Send(AnalyticsEventsEnum.TalkingData_Masking, "Luminosity");
	}

	/// <summary>
	/// Translates the name, wraps the action in a DelegateCommand and shows the icon at 16 by 16.
	/// </summary>
	private static SelectableMenuItem CreateMenuItem(string name, BitmapImage image, Action command)
	{
		return new SelectableMenuItem
		{
			Name = name.Translate(),
			ImageWidth = 16,
			ImageHeight = 16,
			Command = new DelegateCommand(command),
			Image = image
		};
	}

	/// <summary>
	/// Names the layer after the masking type's translated description, made unique against the
	/// existing layer names by NextNameHelper. It then adds an adjustment layer and reads the
	/// composer's current layer afterwards as the new one. With no composer nothing is added and
	/// nothing is subscribed, but _isNewLayer still becomes true.
	/// </summary>
	private void AddMaskingLayer(LayerMaskingType maskingType)
	{
		var layerNames = _allMasksTabViewModel?.LayersViewModel?.Layers?.Select(x => x.Name);
		var newLayerName = NextNameHelper.GetNextName(layerNames, maskingType.GetDescription().Translate());
		_composerStorage.CurrentImageComposer?.AddAdjustmentLayer(newLayerName, maskingType);
		var newLayer = _composerStorage.CurrentImageComposer?.CurrentLayer;

		SubscribeLayerEvents(newLayer);
		_isNewLayer = true;
	}

	private void OnHasMaskChanged(bool hasMask)
	{
		HasMask = hasMask;
	}

	/// <summary>
	/// Detaches the HasMask handler first. Then it either removes a layer created from the menu or
	/// puts back an existing layer's initial mask.
	/// </summary>
	private void DiscardCommandExecute()
	{
		UnsubscribeCurrentLayerEvents();
		if (_isNewLayer)
		{
			// The new layer is done with, so a later discard does not remove the layer then current.
			_isNewLayer = false;
			DiscardNewLayer();
			return;
		}
		RestoreExistingLayer();
	}

	/// <summary>
	/// Copies the layer's HasMask at once, because the event only reports later changes. A null
	/// layer leaves HasMask as it was.
	/// </summary>
	private void SubscribeLayerEvents(ILayerModel newLayer)
	{
		if (newLayer is not null)
		{
			newLayer.HasMaskChanged += OnHasMaskChanged;
			HasMask = newLayer.HasMask;
		}
	}

	/// <summary>
	/// Detaches from whichever layer the composer has as current at the time of the call. Nothing
	/// happens when there is no composer or no layer.
	/// </summary>
	private void UnsubscribeCurrentLayerEvents()
	{
		var layer = _composerStorage.CurrentImageComposer?.CurrentLayer;
		if (layer is not null)
		{
			layer.HasMaskChanged -= OnHasMaskChanged;
		}
	}

	/// <summary>
	/// Takes the mask id that the brush history manager recorded as initial and restores it on the
	/// composer. With no composer or an empty id nothing is restored, but the tab still returns to
	/// the default.
	/// </summary>
	private void RestoreExistingLayer()
	{
		var maskIdentifierToRestore = _brushHistoryManager.InitialMaskId;
		var imageComposer = _composerStorage.CurrentImageComposer;
		if (imageComposer is not null && !string.IsNullOrEmpty(maskIdentifierToRestore))
		{
			imageComposer.RestoreMask(maskIdentifierToRestore);
		}
		
		SetDefaultTab();
	}

	/// <summary>
	/// With no composer, neither the tab nor any layer changes.
	/// </summary>
	private void DiscardNewLayer()
	{
		var imageComposer = _composerStorage.CurrentImageComposer;
		if (imageComposer is not null)
		{
			var layer = imageComposer.CurrentLayer;
			// The tab is reset before removal: leaving it ends its drawing, which takes away a new
			// layer with no mask, so only one with a mask is removed here.
			SetDefaultTab();

			if (layer is not null && layer.HasMask)
			{
				imageComposer.RemoveLayer(layer.Id, layer.Name, true);
			}
		}
	}

	/// <summary>
	/// Creates a mask on the navigator's request only while adding is enabled and the layers view
	/// shows masking. Only the brush and linear gradient values are handled; any other value is
	/// ignored.
	/// </summary>
	private void OnCreateMask(NavigationToViewEnum navigationToViewEnum)
	{
		if (IsAddMaskEnabled && _allMasksTabViewModel?.LayersViewModel?.IsMaskingVisible == true)
		{
			switch (navigationToViewEnum)
			{
				case NavigationToViewEnum.MaskBrush:
					ShowBrushCommand();
					break;

				case NavigationToViewEnum.MaskLinearGradient:
					ShowLinearGradientCommand();
					break;
			}
		}
	}

	/// <summary>
	/// An AI mask sets HasMask directly, without subscribing to any layer.
	/// </summary>
	private void OnCreateAIMask()
	{
		HasMask = true;
	}

	/// <summary>
	/// Inverts the mask of the layers view's current layer, unless that layer is missing or is the
	/// base layer.
	/// </summary>
	private void OnInvertLayerMask()
	{
		var currentLayer = _allMasksTabViewModel?.LayersViewModel?.CurrentLayer;
		if (currentLayer is not null && currentLayer.IsBaseLayer == false)
		{
			currentLayer.InvertLayerExecute();
		}
	}

	/// <summary>
	/// Any composer change, a null one included, ends the loading state.
	/// </summary>
	private void OnComposerChanged(IImageComposer imageComposer)
	{
		_isComposerLoading = false;
		RaisePropertyChanged(nameof(IsAddMaskEnabled));
	}

	private void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters)
	{
		_isComposerLoading = true;
		RaisePropertyChanged(nameof(IsAddMaskEnabled));
	}
}
