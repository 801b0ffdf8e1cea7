/*
 * Drives the gallery header for the catalog node on screen: its title, photo and selection counts,
 * date range, and whether the sort, filter, empty-trash and empty-lost-edits controls are shown.
 * SetCurrentNode swaps the node, recomputes the node-kind flags, pushes the node's sort and filter
 * settings into the menus and moves the title handlers to the new node. UpdateImagesStatistic then
 * refreshes counts and visibility from those flags, so it gives correct results only after
 * SetCurrentNode. Changes made in the menus are written back to the current node. RAW/JPG display
 * changes go to the gallery model, and the shared zoom commands are routed to an owned zoom menu
 * view model.
 */
using Prism.Commands;
using Prism.Events;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Events;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models.Filtering;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Core.Models.Nodes.SmartFilters;
using FenteNo.DAM.Gallery.Collections;
using FenteNo.DAM.Gallery.Helpers;
using FenteNo.DAM.Infrastructure.DataModels;
using FenteNo.DAM.Infrastructure.Enums;
using FenteNo.DAM.Gallery.MenuItems.GalleryHeader.Filtering;
using FenteNo.DAM.Gallery.MenuItems.GalleryHeader.Sorting;
using FenteNo.DAM.Gallery.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.CommandManagers;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Settings;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Common.Infrastructure.Helpers;

namespace FenteNo.DAM.Gallery.ViewModels;

public partial class GalleryHeaderViewModel : ObservableItem, IDisposable
{
	#region Private fields

	private DelegateCommand _deselectCommand;
	private DelegateCommand _emptyTrashCommand;
	private string _currentNodeImagesCountText;
	private string _selectedImagesCountText;
	private string _selectedNodeTitle;
	private string _photosDateInterval;
	private SortTypeEnum _currentSortType;
	private FilterTypeEnum _currentFilterType;
	private bool _isCurrentNodeTrash;
	private bool _isCurrentNodeTutorial;
	private bool _isHideSortFilters;
	private bool _isPhotosDateIntervalVisible;
	private bool _isImagesStatisticVisible;
	private bool _isSelectedImagesVisible;
	private bool _isFilteringButtonVisible;
	private bool _isEmptyTrashButtonVisible;
	private bool _isSortOnlyByDateAdded;
	private SortSettingsMenuItems _sortSettingsMenuItems;
	private DefaultSortSettingsMenuItems _defaultSortSettingsMenuItems;
	private CatalogNodeModel _catalogNodeModel;
	private readonly IRawJpgPairManager _rawJpgPairManager;
	private readonly GalleryModel _model;
	private readonly GalleryImagesCollection _galleryImages;
	private readonly IDateIntervalFormatter _dateIntervalFormatter;
	private readonly ICommonSettings _commonSettings;
	private readonly PanelsVisibilityCommandManager _panelsVisibilityCommands;
	private bool _isCurrentNodeLostEdits;
	private bool _isEmptyLostEditsButtonVisible;
	private DelegateCommand _emptyLostEditsCommand;
	private IEventSubscription _rawJpgPairDisplayOptionChangedSubscription;
	private readonly ZoomGalleryMenuValuesViewModel _zoomGalleryMenuValuesViewModel;
	#endregion

	#region Public properties
	/// <summary>
	/// Created on first read and reused afterwards.
	/// </summary>
	public DelegateCommand DeselectCommand => _deselectCommand ?? (_deselectCommand = new DelegateCommand(DeselectCommandExecute));

	public DelegateCommand EmptyTrashCommand => _emptyTrashCommand ?? (_emptyTrashCommand = new DelegateCommand(EmptyTrashExecute));
	/// <summary>
	/// Unlike the two commands above, each read builds a new command instance.
	/// </summary>
	public ICommand EmptyLostEditsCommand => new DelegateCommand(EmptyLostEditsExecute);

	/// <summary>
	/// Evaluates to null when the shared panel command manager has no
	/// LibraryRightPanelVisibilityChange command.
	/// </summary>
	public DelegateCommand LibraryRightPanelCommand => _panelsVisibilityCommands.LibraryRightPanelVisibilityChange?.ToDelegateCommand();

	public SortSettingsMenuItems SortSettingsMenuItems
	{
		get => _sortSettingsMenuItems;
		private set => SetProperty(ref _sortSettingsMenuItems, value);
	}

	/// <summary>
	/// Assigned once, in InitFilterSettings, from the collection passed to the constructor.
	/// </summary>
	public IFilterMenuItemsCollection FilterSettingsMenuItems { get; private set; }

	public bool IsSelectedImagesVisible
	{
		get => _isSelectedImagesVisible;
		set => SetProperty(ref _isSelectedImagesVisible, value);
	}

	public bool IsSortOnlyByDateAdded
	{
		get => _isSortOnlyByDateAdded;
		set => SetProperty(ref _isSortOnlyByDateAdded, value);
	}

	public bool IsImagesStatisticVisible
	{
		get => _isImagesStatisticVisible;
		set => SetProperty(ref _isImagesStatisticVisible, value);
	}

	public string PhotosDateInterval
	{
		get => _photosDateInterval;
		set => SetProperty(ref _photosDateInterval, value);
	}

	public bool IsPhotosDateIntervalVisible
	{
		get => _isPhotosDateIntervalVisible;
		set => SetProperty(ref _isPhotosDateIntervalVisible, value);
	}

	public string CurrentNodeImagesCountText
	{
		get => _currentNodeImagesCountText;
		set => SetProperty(ref _currentNodeImagesCountText, value);
	}

	public string SelectedImagesCountText
	{
		get => _selectedImagesCountText;
		set => SetProperty(ref _selectedImagesCountText, value);
	}

	public string SelectedNodeTitle
	{
		get => _selectedNodeTitle;
		set => SetProperty(ref _selectedNodeTitle, value);
	}

	public SortTypeEnum CurrentSortType
	{
		get => _currentSortType;
		set => SetProperty(ref _currentSortType, value);
	}

	public FilterTypeEnum CurrentFilterType
	{
		get => _currentFilterType;
		set => SetProperty(ref _currentFilterType, value);
	}

	public bool IsEmptyTrashButtonVisible
	{
		get => _isEmptyTrashButtonVisible;
		set => SetProperty(ref _isEmptyTrashButtonVisible, value);
	}

	public bool IsEmptyLostEditsButtonVisible
	{
		get => _isEmptyLostEditsButtonVisible;
		set => SetProperty(ref _isEmptyLostEditsButtonVisible, value);
	}

	public bool IsFilteringButtonVisible
	{
		get => _isFilteringButtonVisible;
		set => SetProperty(ref _isFilteringButtonVisible, value);
	}

	/// <summary>
	/// Read straight from common settings. OnRawExifDataUpdated raises the change notification when
	/// the RawExifUpdated event fires.
	/// </summary>
	public bool IsSortingEnabled => _commonSettings.IsRawExifDataUpdated;

	public bool IsHideSortFilters
	{
		get => _isHideSortFilters;
		set => SetProperty(ref _isHideSortFilters, value);
	}

	public bool IsCurrentNodeTrash
	{
		get => _isCurrentNodeTrash;
		set => SetProperty(ref _isCurrentNodeTrash, value);
	}

	public bool IsCurrentNodeTutorial
	{
		get => _isCurrentNodeTutorial;
		set => SetProperty(ref _isCurrentNodeTutorial, value);
	}
	#endregion

	#region Constructors
	/// <summary>
	/// Fields are assigned and the zoom view model is created before Init, because Init hooks
	/// _galleryImages, _model and the zoom view model's Zoom event.
	/// </summary>
	internal GalleryHeaderViewModel(
		IRawJpgPairManager rawJpgPairManager,
		GalleryModel model,
		GalleryImagesCollection galleryImages,
		IEventMediatorContainer mediatorContainer,
		IFilterMenuItemsCollection filterSettingsMenuItems,
		IDateIntervalFormatter dateIntervalFormatter,
		IDAMStateSettings settings,
		IEventAggregator eventAggregator,
		ICommonSettings commonSettings)
	{
		_rawJpgPairManager = rawJpgPairManager;
		_model = model;
		_galleryImages = galleryImages;
		_dateIntervalFormatter = dateIntervalFormatter;
		_commonSettings = commonSettings;

		eventAggregator.GetEvent<RawExifUpdated>().Subscribe(OnRawExifDataUpdated);
		_panelsVisibilityCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().PanelsVisibilityCommands;
		_zoomGalleryMenuValuesViewModel = new ZoomGalleryMenuValuesViewModel(settings, eventAggregator);
		Init(mediatorContainer, filterSettingsMenuItems);
	}
	#endregion

	#region Public methods
	/// <summary>
	/// The old node's title handlers are detached before the field is replaced. The flags are set
	/// before SetIsHideSortFilters, which combines them. For a null node the trash, tutorial and
	/// lost-edits flags become false, while the menus and title keep their previous values.
	/// </summary>
	public void SetCurrentNode(CatalogNodeModel nodeModel)
	{
		UnsubscribeNodeEvents(_catalogNodeModel);
		_catalogNodeModel = nodeModel;

		SetIsCurrentNodeTrash(nodeModel);
		SetIsCurrentNodeTutorial(nodeModel);
		SetIsSortOnlyByDateAdded(nodeModel);
		SetIsCurrentNodeLostEdits(nodeModel);
		SetIsHideSortFilters();
		if (nodeModel is not null)
		{
			UpdateNodeRawJpgFilterSettings(nodeModel);
			SetCurrentSortSettings(nodeModel.ImagesFilter.GetSortSettings());
			SetCurrentFilterSettings(nodeModel.ImagesFilter.GetFilterSettings());
			SetCurrentNodeTitle(nodeModel.Title);
			SubscribeNodeEvents(nodeModel);
		}
	}

	/// <summary>
	/// Makes the node follow the global RAW/JPG display option, and writes to the node only when
	/// the two differ.
	/// </summary>
	private void UpdateNodeRawJpgFilterSettings(CatalogNodeModel nodeModel)
	{
		RawJpgPairDisplayOptions rawPairFilterOption = _rawJpgPairManager.RawJpgPairDisplayOption;
		if (nodeModel.ImagesFilter.GetFilterSettings().RawJpgFilter != rawPairFilterOption)
		{
			nodeModel.SetRawJpgFilterSettings(rawPairFilterOption);
		}
	}

	/// <summary>
	/// Visibility here depends on flags set by SetCurrentNode. Statistics visibility follows
	/// whether the node has images, not imagesCount. For example, a node with images but a count of
	/// 0 shows "0 Photos" with the date interval hidden. The empty-trash button needs a trash node
	/// with at least 1 image.
	/// </summary>
	public void UpdateImagesStatistic(int imagesCount, DateTime minImageDate, DateTime maxImageDate)
	{
		CurrentNodeImagesCountText = string.Format("{0} Photos".Translate(), imagesCount);

		IsEmptyTrashButtonVisible = IsCurrentNodeTrash && imagesCount > 0;
		IsImagesStatisticVisible = _catalogNodeModel?.HasImages() ?? false;
		IsEmptyLostEditsButtonVisible = _isCurrentNodeLostEdits && imagesCount > 0;
		IsFilteringButtonVisible = !IsCurrentNodeTrash && !IsCurrentNodeTutorial;
		// The selection count is shown only from 2 selected images upward, the same threshold
		// MultiselectedImagesChanged uses.
		IsSelectedImagesVisible = _galleryImages.SelectedCount >= 2;
		// Uses IsImagesStatisticVisible as assigned two lines above, so the order of these
		// assignments matters.
		IsPhotosDateIntervalVisible = IsImagesStatisticVisible && imagesCount > 0;
		PhotosDateInterval = _dateIntervalFormatter.Format(minImageDate, maxImageDate);
	}
	#endregion

	#region Private methods
	/// <summary>
	/// Assigning ActionExecute and FunctionCanExecute replaces any delegates already set on the
	/// shared ZoomIn and ZoomOut commands, so this instance takes them over.
	/// </summary>
	private void Init(IEventMediatorContainer mediatorContainer, IFilterMenuItemsCollection filterSettingsMenuItems)
	{
		_galleryImages.SelectedCollectionChanged += MultiselectedImagesChanged;
		RawJpgPairEventsGroup group = mediatorContainer.GetEvents<RawJpgPairEventsGroup>();
		// The subscription is kept so that Dispose can release it.
		_rawJpgPairDisplayOptionChangedSubscription = group.RawJpgPairDisplayOptionChanged.Subscribe(OnRawJpgPairDisplayOptionChanged);
		var dAMCommandMediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
		GalleryCommandManager galleryCommandManager = dAMCommandMediatorContainer.GalleryCommands;
		galleryCommandManager.ZoomIn.ActionExecute = ZoomInCommandExecute;
		galleryCommandManager.ZoomOut.ActionExecute = ZoomOutCommandExecute;
		galleryCommandManager.ZoomIn.FunctionCanExecute = ZoomInCommandCanExecute;
		galleryCommandManager.ZoomOut.FunctionCanExecute = ZoomOutCommandCanExecute;
		// Zoom changes from the menu view model go directly to the gallery model.
		_zoomGalleryMenuValuesViewModel.Zoom += _model.GalleryZoomValueChange;

		InitSortSettings();
		InitFilterSettings(filterSettingsMenuItems);
	}

	/// <summary>
	/// The model applies the new option first, and then the selection is cleared.
	/// </summary>
	private void OnRawJpgPairDisplayOptionChanged(RawJpgPairDisplayOptions rawJpgPairDisplayOptions)
	{
		_model.SetRawPairFilterOption(rawJpgPairDisplayOptions);
		DeselectCommandExecute();
	}

	private void InitSortSettings()
	{
		_defaultSortSettingsMenuItems = new DefaultSortSettingsMenuItems();
		_defaultSortSettingsMenuItems.SortSettingsChanged += OnSortSettingsChanged;
		// After this, SortSettingsMenuItems always holds the default sort menu, and
		// SetCurrentSortSettings writes into it.
		SortSettingsMenuItems = _defaultSortSettingsMenuItems;
	}

	private void InitFilterSettings(IFilterMenuItemsCollection filterSettingsMenuItems)
	{
		filterSettingsMenuItems.FilterSettingsChanged += ItemsOnAttributesFilterSettingsChanged;
		FilterSettingsMenuItems = filterSettingsMenuItems;
	}

	/// <summary>
	/// The count text is refreshed on every selection change but shown only at 2 or more. A single
	/// selection sets "1 Selected" and hides it.
	/// </summary>
	private void MultiselectedImagesChanged()
	{
		var selected = _galleryImages.SelectedCount;
		SelectedImagesCountText = string.Format("{0} Selected".Translate(), selected);
		IsSelectedImagesVisible = selected >= 2;
	}

	/// <summary>
	/// Menu changes are applied to the current node and ignored when no node is set.
	/// </summary>
	private void OnSortSettingsChanged(SortSettingsDataModel sortSettings)
	{
		_catalogNodeModel?.SetSortSettings(sortSettings);
	}

	private void ItemsOnAttributesFilterSettingsChanged(FilterTypeEnum attributesFilterSettings)
	{
		_catalogNodeModel?.SetFilterSettings(attributesFilterSettings);
	}

	private void SetIsCurrentNodeTrash(CatalogNodeModel nodeModel)
	{
		// Only a SmartFilterNodeModel can be the trash; any other node type, or null, gives false.
		IsCurrentNodeTrash = (nodeModel as SmartFilterNodeModel)?.IsTrash ?? false;
	}

	private void SetIsCurrentNodeTutorial(CatalogNodeModel nodeModel)
	{
		IsCurrentNodeTutorial = nodeModel is TutorialNodeModel;
	}

	/// <summary>
	/// Sort and filter controls are hidden for the trash, the tutorial and nodes that sort only by
	/// date added.
	/// </summary>
	private void SetIsHideSortFilters()
	{
		IsHideSortFilters = IsCurrentNodeTrash || IsSortOnlyByDateAdded || IsCurrentNodeTutorial;
	}

    private void SetIsCurrentNodeLostEdits(CatalogNodeModel nodeModel)
    {
        // Kept in a field without a change notification, because only UpdateImagesStatistic reads
        // it.
        _isCurrentNodeLostEdits = nodeModel is LostEditsNodeModel;
    }

    /// <summary>
    /// Public, and also the handler for the node's TitleChanged and NodeRenameOperationStarted
    /// events.
    /// </summary>
    public void SetCurrentNodeTitle(string title)
	{
		SelectedNodeTitle = title;
	}

	private void SetCurrentSortSettings(SortSettingsDataModel sortSettings)
	{
		SortSettingsMenuItems.SetSortSettings(sortSettings);
		CurrentSortType = sortSettings.SortType;
	}

	/// <summary>
	/// Only the attributes part of the node's filter settings reaches the menu and
	/// CurrentFilterType.
	/// </summary>
	private void SetCurrentFilterSettings(ImagesFilterSettings filterType)
	{
		FilterSettingsMenuItems.CheckFilter(filterType.AttributesFilter);
		CurrentFilterType = filterType.AttributesFilter;
	}

	private void DeselectCommandExecute()
	{
		_galleryImages.DeselectAll();
	}

	/// <summary>
	/// Runs the shared EmptyTrash command from the DAM command mediator rather than emptying
	/// anything here.
	/// </summary>
	private void EmptyTrashExecute()
	{
		var dAMCommandMediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
		dAMCommandMediatorContainer.AttributesCommands.EmptyTrash.Execute();
    }

    private void EmptyLostEditsExecute()
    {
        var dAMCommandMediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
        dAMCommandMediatorContainer.AttributesCommands.EmptyLostEdits.Execute();
    }

    /// <summary>
    /// Null-guarded because the first SetCurrentNode call has no previous node to detach.
    /// </summary>
    private void UnsubscribeNodeEvents(CatalogNodeModel nodeModel)
	{
		if (nodeModel is not null)
		{
			nodeModel.TitleChanged -= SetCurrentNodeTitle;
			nodeModel.NodeRenameOperationStarted -= SetCurrentNodeTitle;
		}
	}

	/// <summary>
	/// Called only for a non-null node, after its settings are applied.
	/// </summary>
	private void SubscribeNodeEvents(CatalogNodeModel nodeModel)
	{
		nodeModel.TitleChanged += SetCurrentNodeTitle;
		nodeModel.NodeRenameOperationStarted += SetCurrentNodeTitle;
	}

	/// <summary>
	/// Tells bindings to re-read IsSortingEnabled from settings.
	/// </summary>
	private void OnRawExifDataUpdated()
	{
		RaisePropertyChanged(nameof(IsSortingEnabled));
	}

	/// <summary>
	/// The zoom methods below pass straight through to the owned zoom menu view model, which keeps
	/// the zoom state and limits.
	/// </summary>
	private void ZoomOutCommandExecute()
	{
		_zoomGalleryMenuValuesViewModel.ZoomOutCommandExecute();
	}

	private void ZoomInCommandExecute()
	{
		_zoomGalleryMenuValuesViewModel.ZoomInCommandExecute();
	}

	private bool ZoomInCommandCanExecute()
	{
		return _zoomGalleryMenuValuesViewModel.ZoomInCommandCanExecute();
	}

	private bool ZoomOutCommandCanExecute()
	{
		return _zoomGalleryMenuValuesViewModel.ZoomOutCommandCanExecute();
	}

	#region IDisposable

	private bool _disposedValue;

	/// <summary>
	/// The finalizer also runs Dispose, which is why Dispose suppresses finalization once it has
	/// run.
	/// </summary>
	~GalleryHeaderViewModel()
	{
		Dispose();
	}

	/// <summary>
	/// Releases only the RAW/JPG display option subscription. _disposedValue makes any later call
	/// do nothing.
	/// </summary>
	public void Dispose()
	{
		if (!_disposedValue)
		{
			_rawJpgPairDisplayOptionChangedSubscription?.Dispose();
			_disposedValue = true;
			GC.SuppressFinalize(this);
		}
	}
	#endregion
	#endregion
}
