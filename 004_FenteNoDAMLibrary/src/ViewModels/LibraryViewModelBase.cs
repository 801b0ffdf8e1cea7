/*
 * Base view model for the library tree: it owns a LibraryModel built from the node manager and
 * event aggregator, and it holds the tree's root collection and the selected node. The constructor
 * stores its services and runs Init, which creates the model and hooks the model's
 * SelectedNodeChanged event and the node manager's AllNodesInitialized event. On each
 * AllNodesInitialized, the root collection is rebuilt through the dispatcher with a single
 * shortcuts root, whose children are one smart-filter node per filter type listed in
 * CreateFavoritesRootNode. Selection goes from SelectCurrentNodeCommand into the model, and the
 * model's SelectedNodeChanged handler sets SelectedNodeViewModel.
 */
using System.Collections.ObjectModel;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.ImageProcessing;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using Prism.Events;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Library.Models;
using FenteNo.DAM.Library.ViewModels.Root;
using FenteNo.DAM.Library.ViewModels.Shortcuts;

namespace FenteNo.DAM.Library.ViewModels;

/// <summary>
/// Представляет вид модели библиотеки изображений.
/// </summary>
public abstract class LibraryViewModelBase : ObservableItem
{
    private readonly INodeManager _nodeManager;
    private readonly IDispatcher _dispatcher;
    private readonly IImageComposerStorage _imageComposerStorage;

    private ObservableCollection<NodeViewModel> _rootItemsCollection;
    private NodeViewModel _selectedNodeViewModel;

    /// <summary>
    /// Модель библиотеки
    /// </summary>
    protected LibraryModel _model;

    private bool _isOnlySampleImagesInCatalog;

    private DelegateCommand _selectCurrentNodeCommand;
    private DelegateCommand _refreshSelectedNodeCommand;
    private DelegateCommand _loadedCommand;
    /// <summary>
    /// Set only by LoadedCommand. Until then, each new selection also clears IsSelected on the
    /// previously selected node.
    /// </summary>
    private bool _isLibraryLoaded = false;

    /// <summary>
    /// Each command below is created on its first read and then reused from its backing field.
    /// </summary>
    public DelegateCommand SelectCurrentNodeCommand => _selectCurrentNodeCommand ??= _selectCurrentNodeCommand = new DelegateCommand(SelectCurrentNodeCommandExecute);

    public DelegateCommand RefreshSelectedNodeCommand => _refreshSelectedNodeCommand ??= _refreshSelectedNodeCommand = new DelegateCommand(RefreshSelectedNodeCommandExecute);
    /// <summary>
    /// Sets the flag that OnSelectedNodeChanged checks, and nothing here resets it.
    /// </summary>
    public DelegateCommand LoadedCommand => _loadedCommand ??= _loadedCommand = new DelegateCommand(OnLoaded);

    /// <summary>
    /// Верхний элемент в дереве
    /// </summary>
    public ObservableCollection<NodeViewModel> RootItemsCollection
    {
        get => _rootItemsCollection;
        set => SetProperty(ref _rootItemsCollection, value, nameof(RootItemsCollection));
    }

    /// <summary>
    /// Выбранный элемент в дереве
    /// </summary>
    public NodeViewModel SelectedNodeViewModel
    {
        get => _selectedNodeViewModel;
        set => SetProperty(ref _selectedNodeViewModel, value, nameof(SelectedNodeViewModel));
    }

    /// <summary>
    /// Показывает, присутствуют ли в каталоге только образцы фотографий
    /// </summary>
    public bool IsOnlySampleImagesInCatalog
    {
        get => _isOnlySampleImagesInCatalog;
        set => SetProperty(ref _isOnlySampleImagesInCatalog, value, nameof(IsOnlySampleImagesInCatalog));
    }

    protected LibraryViewModelBase(INodeManager nodeManager, IDispatcher dispatcher, IEventAggregator eventAggregator, IImageComposerStorage imageComposerStorage)
    {
        _nodeManager = nodeManager;
        _dispatcher = dispatcher;
        _imageComposerStorage = imageComposerStorage;

        // Init reads _nodeManager, so the fields must be assigned before this call.
        Init(eventAggregator);
    }

    /// <summary>
    /// Инициализирует библиотеку: создаёт модель и элементы дерева, подписывается на модельные события.
    /// </summary>
    private void Init(IEventAggregator eventAggregator)
    {
        // Starts empty and is filled only when the node manager raises AllNodesInitialized.
        RootItemsCollection = [];
            
        _model = new LibraryModel(_nodeManager, eventAggregator);
        _model.SelectedNodeChanged += OnSelectedNodeChanged;
        // The flag is set once at construction and checked again after every rebuild of the tree.
        CheckIsOnlySampleImagesInCatalog();
        _nodeManager.AllNodesInitialized += OnAllNodesInitialized;
    }

    /// <summary>
    /// Builds the tree anew, on the UI thread, each time a catalog's nodes are made.
    /// </summary>
    private void OnAllNodesInitialized()
    {
        _dispatcher.Invoke(() =>
        {
            // Clearing first means a repeated initialization replaces the shortcuts root instead
            // of adding a second one.
            RootItemsCollection.Clear();
            RootItemsCollection.Add(CreateFavoritesRootNode());
            CheckIsOnlySampleImagesInCatalog();
        });
    }

    /// <summary>
    /// Builds the shortcuts root and twelve child filter nodes. The root gets the translated
    /// "Shortcuts" caption and starts expanded, and the caller puts it into RootItemsCollection.
    /// </summary>
    protected RootFavoritesNodeViewModel CreateFavoritesRootNode()
    {
        var shortcutsStr = "Shortcuts".Translate();

        // A null parent means the root is attached to no node. Its caption from
        // CreateNodeViewModel is then overwritten with the shortcuts text.
        var rootFavoritesNodeViewModel = CreateNodeViewModel<RootFavoritesNodeViewModel>(null, DefaultSmartFiltersEnum.Favorites);
            rootFavoritesNodeViewModel.Caption = shortcutsStr;
            rootFavoritesNodeViewModel.IsExpanded = true;


        CreateNodeViewModel<AllPhotosNodeViewModel>(rootFavoritesNodeViewModel,DefaultSmartFiltersEnum.AllPhotos);
        CreateNodeViewModel<OpenedImagesViewModel>(rootFavoritesNodeViewModel,DefaultSmartFiltersEnum.OpenedFiles);
        CreateNodeViewModel<RecentEditsFolderViewModel>(rootFavoritesNodeViewModel, DefaultSmartFiltersEnum.RecentEdits);
        CreateNodeViewModel<RecentAddedFolderViewModel>(rootFavoritesNodeViewModel, DefaultSmartFiltersEnum.RecentAdded);
        CreateNodeViewModel<OnThisDayViewModel>(rootFavoritesNodeViewModel, DefaultSmartFiltersEnum.OnThisDay);
        CreateNodeViewModel<PickedFolderViewModel>(rootFavoritesNodeViewModel, DefaultSmartFiltersEnum.Picked);
        CreateNodeViewModel<RatedFolderViewModel>(rootFavoritesNodeViewModel, DefaultSmartFiltersEnum.Rated);
        CreateNodeViewModel<UnflaggedFolderViewModel>(rootFavoritesNodeViewModel, DefaultSmartFiltersEnum.Unflagged);
        CreateNodeViewModel<TutorialFolderViewModel>(rootFavoritesNodeViewModel, DefaultSmartFiltersEnum.Tutorial);
        CreateNodeViewModel<LostEditsViewModel>(rootFavoritesNodeViewModel, DefaultSmartFiltersEnum.LostEdits);
        CreateNodeViewModel<TrashFolderViewModel>(rootFavoritesNodeViewModel, DefaultSmartFiltersEnum.Trash);
        CreateNodeViewModel<SearchNodeViewModel>(rootFavoritesNodeViewModel, DefaultSmartFiltersEnum.Search);
        return rootFavoritesNodeViewModel;
    }
        
    /// <summary>
    /// Gets a smart-filter model of the given type from _model and builds T by reflection with the
    /// arguments (model, parent, dispatcher). Every T therefore needs a public constructor of that
    /// shape, or Activator.CreateInstance throws.
    /// </summary>
    private T CreateNodeViewModel<T>(NodeViewModel parent, DefaultSmartFiltersEnum type) where T : NodeViewModel
    {
        var model = _model.CreateSmartFilterModel(type);
        var viewModel = Activator.CreateInstance(typeof(T), model, parent, _dispatcher) as T;
            // Replaces the untranslated model name that the NodeViewModel constructor put into
            // Caption.
            viewModel.Caption = model.Name.Translate();
        // For the root the parent is null, so nothing is added. For children, false skips
        // recounting the root's images on each add.
        parent?.AddChild(viewModel, false);

        return viewModel;
    }

    /// <summary>
    /// The new node is always marked selected. The previous node is deselected only before
    /// LoadedCommand has run; after that its IsSelected is left as it was.
    /// </summary>
    private void OnSelectedNodeChanged(NodeViewModel nodeViewModel)
    {
        nodeViewModel.IsSelected = true;

        if (!_isLibraryLoaded && SelectedNodeViewModel != null)
            SelectedNodeViewModel.IsSelected = false;

        SelectedNodeViewModel = nodeViewModel;
    }

    /// <summary>
    /// Обновляет те команды, доступность которых может зависеть от текущего состояния.
    /// </summary>
    /// <param name="parent">Текущий узел.</param>
    private static void RefreshNodeCommands(NodeViewModel parent)
    {
        parent?.RefreshCommands();

        if (parent?.Children == null)
            return;

        foreach (var item in parent.Children)
        {
            item.RefreshCommands();
            RefreshNodeCommands(item);
        }
    }

    /// <summary>
    /// Проверяет, являются ли все фотографии в каталоге образцами.
    /// </summary>
    protected void CheckIsOnlySampleImagesInCatalog()
    {
        IsOnlySampleImagesInCatalog = !_nodeManager.IsAnyNonSampleImages();
    }

    private void SelectCurrentNode(NodeViewModel viewModel)
    {
        // A null view model is ignored. Selection is routed through the model instead of setting
        // SelectedNodeViewModel directly.
        if (viewModel != null)
        {
            var nodeModel = viewModel.Model;
            _model.SetSelectedNode(nodeModel);
        }
    }

    /// <summary>
    /// Sets IsSelected to true again; the setter raises nothing if the node is already selected.
    /// </summary>
    private void RefreshSelectedNodeCommandExecute()
    {
        if (SelectedNodeViewModel != null)
            SelectedNodeViewModel.IsSelected = true;
    }

    private void OnLoaded()
    {
        _isLibraryLoaded = true;
    }

    private void SelectCurrentNodeCommandExecute()
    {
        // Reads the selected node once into a local, so the null check and the call use the same
        // instance.
        var currentNode = SelectedNodeViewModel;
        if (currentNode != null)
        {
            SelectCurrentNode(currentNode);
        }
    }
}
