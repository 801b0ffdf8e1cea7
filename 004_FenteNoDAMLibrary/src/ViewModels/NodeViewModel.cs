/*
 * Abstract base for each node of the library tree. It wraps a CatalogNodeModel and mirrors the
 * model's name, visibility, selection and image count into bindable properties, and it keeps child
 * view models in a sorted collection that is exposed read-only. The constructor copies the
 * parent's icon color and builds the children collection with the comparer a subclass supplies;
 * Init then fetches the node command manager, subscribes to the model's events and syncs caption
 * and visibility. Model events drive most later changes: selection is published through the shared
 * event aggregator, renames update Caption, and count updates recompute NodeIsEmpty. Subclasses
 * supply the context menu, drop handling, child population and optional comparer, accessibility
 * and visibility rules.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.UI;
using Common.UI.Interfaces;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Helpers;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Library.Events;
using FenteNo.DAM.Library.Interfaces;
using FenteNo.DAM.Library.NodeComparators;

namespace FenteNo.DAM.Library.ViewModels;

/// <summary>
/// Представляет вид для узла дерева папок.
/// </summary>
public abstract class NodeViewModel : ObservableItem, ILibraryTreeViewItem, ITreeItemViewModel
{
    private bool _isSelected;
    private bool _isExpanded;
    private bool _isAccessible;
    /// <summary>
    /// Nodes start visible. Init then applies Model.IsVisible through the setter, which can hide
    /// the node only when CanBeHidden is true.
    /// </summary>
    private bool _isVisible = true;
    private string _caption;
    private bool _isCaptionEditing;
    /// <summary>
    /// Holds the last value read by the ImagesCount getter, which refreshes it on every read.
    /// </summary>
    private int _imagesCount;

    /// <summary>
    /// Sorted list owned by this node. Children and ChildrenCollectionView are read-only wrappers
    /// over it, so changes go through AddChild, RemoveChild, DeleteChildNode, MoveChildren and
    /// RefreshChildren.
    /// </summary>
    protected readonly SortedObservableCollection<NodeViewModel> _children;

    private ObservableCollection<ICommonMenuItem> _contextMenuItems;

    private ICommand _categoryNameChangeCommand;
    private DelegateCommand _deleteFolderCommand;
    private DelegateCommand _changeIsExpandedPropertyCommand;
    private DelegateCommand _renameNodeCommand;
    private DelegateCommand<DragEventArgs> _itemsDroppedCommand;

    private bool _isDropAllowed;

    private DelegateCommand _addToShortcuts;
    private bool _isContextMenuVisible;
    private string _iconColor;

    /// <summary>
    /// Событие изменения видимости
    /// </summary>
    public event Action<bool> VisibilityChanged;
    /// <summary>
    /// Событие изменения состояния пустой/не пустой папки
    /// </summary>
    public event Action<bool> NodeIsEmptyChanged;

    /// <summary>
    /// Set in the constructor and null for a node without a parent. Expansion, accessibility
    /// refresh and deletion walk up through it.
    /// </summary>
    protected NodeViewModel Parent { get; set; }

    /// <summary>
    /// Assigned in Init from the shared command mediator. DeleteChildNode uses its SelectNode
    /// command.
    /// </summary>
    protected NodeCommandManager NodeCommands { get; private set; }

    public ICommand CategoryNameChangeCommand => _categoryNameChangeCommand ??= new DelegateCommand<EditableTextChangedEventArgs>(ChangeCategoryNameCommandExecute);

    /// <summary>
    /// Built lazily by the subclass, and RefreshMenuItemsCollection clears the cache so that the
    /// next read rebuilds it. When the subclass returns null, the list is rebuilt on every read.
    /// </summary>
    public ObservableCollection<ICommonMenuItem> ContextMenuItems => _contextMenuItems ??= GetContextMenuItems();

    public DelegateCommand DeleteFolderCommand => _deleteFolderCommand ??= new DelegateCommand(DeleteNodeCommandExecute);
    protected DelegateCommand RenameNodeCommand => _renameNodeCommand ??= new DelegateCommand(RenameNodeCommandExecute, RenameNodeCommandCanExecute);

    protected DelegateCommand AddToShortcutsCommand => _addToShortcuts ??= new DelegateCommand(AddToShortcutsExecute);

    public DelegateCommand<DragEventArgs> ItemsDroppedCommand => _itemsDroppedCommand ??= new DelegateCommand<DragEventArgs>(ItemsDroppedCommandExecute);

    public DelegateCommand ChangeIsExpandedPropertyCommand => _changeIsExpandedPropertyCommand ??= new DelegateCommand(ChangeIsExpandedPropertyCommandExecute);

    private bool _nodeIsEmpty;

    /// <summary>
    /// Показывает, является ли папка корневой
    /// </summary>
    public virtual bool IsRoot => false;


    /// <summary>
    /// Модель узла
    /// </summary>
    public CatalogNodeModel Model { get; }

    /// <summary>
    /// Показывает, является ли папка пустой (не содержит фотографий)
    /// </summary>
    public bool NodeIsEmpty
    {
        get => _nodeIsEmpty;
        private set => SetProperty(ref _nodeIsEmpty, value, nameof(NodeIsEmpty));
    }

    /// <summary>
    /// Показывает, нужно ли в таблице с такой папкой скрыть её в случае, если она пустая
    /// </summary>
    public virtual bool HideIfEmpty => false;

    /// <summary>
    /// Может ли папка быть скрытой
    /// </summary>
    public bool CanBeHidden => Model?.CanBeHidden ?? false;

    /// <summary>
    /// Цвет иконки папки
    /// </summary>
    public string IconColor
    {
        get => _iconColor;
        private set => SetProperty(ref _iconColor, value, nameof(IconColor));
    }

    /// <summary>
    /// Задаёт, будет ли скрыта папка в общей рабочей области
    /// </summary>
    public virtual bool IsVisible
    {
        get => _isVisible;
        set
        {
            // Showing is always allowed, but hiding needs CanBeHidden. For example, with
            // CanBeHidden false and the node visible, setting false changes nothing and raises no
            // VisibilityChanged.
            if (_isVisible != value && (CanBeHidden || value))
            {
                _isVisible = value;
                RaisePropertyChanged(nameof(IsVisible));
                VisibilityChanged?.Invoke(value);
            }
        }
    }

    public int ImagesCount
    {
        get
        {
            // Recomputed from the model on each read, and 0 when Model is null. RefreshImagesCount
            // raises PropertyChanged so that bindings read it again.
            _imagesCount = Model?.GetImagesCount() ?? 0;
            return _imagesCount;
        }
    }

    public bool IsCaptionEditing
    {
        get => _isCaptionEditing;
        set
        {
            _isCaptionEditing = value;
            RaisePropertyChanged(nameof(IsCaptionEditing));
        }
    }

    /// <summary>
    /// Returns the same wrapper instance as Children.
    /// </summary>
    public ReadOnlyObservableCollection<NodeViewModel> ChildrenCollectionView => Children;

    public ReadOnlyObservableCollection<NodeViewModel> Children { get; }

    public long Id => Model.Id;

    public string Name => Model.Name;

    public float Order
    {
        // The order is stored on the model, not in this view model.
        get => Model.Order;
        set => Model.Order = value;
    }

    public string Caption
    {
        get => _caption;
        set
        {
            if (_caption != value)
            {
                _caption = value;
                RaisePropertyChanged(nameof(Caption));
            }
        }
    }

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            // A node that is not selectable never changes state. A change also asks the rename
            // command to re-check whether it can execute.
            if (_isSelected != value && IsSelectable)
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
                RenameNodeCommand?.RaiseCanExecuteChanged();
            }
        }
    }

    public virtual bool IsSelectable => true;
    public virtual bool CanCreateCollection => true;
    public bool IsAccessible
    {
        get => _isAccessible;
        protected set
        {
            _isAccessible = value;
            RaisePropertyChanged(nameof(IsAccessible));
        }
    }

    /// <summary>
    /// Возможен ли сброс изображений на таблицу
    /// </summary>
    public bool IsDropAllowed
    {
        get => _isDropAllowed;
        protected set
        {
            if (_isDropAllowed != value)
            {
                _isDropAllowed = value;
                RaisePropertyChanged(nameof(IsDropAllowed));
            }
        }
    }

    public bool IsExpanded
    {
        get => _isExpanded;
        set
        {
            if (_isExpanded != value)
            {
                _isExpanded = value;
                RaisePropertyChanged(nameof(IsExpanded));
            }
        }
    }

    public bool IsContextMenuVisible
    {
        get => _isContextMenuVisible;
        set
        {
            if (_isContextMenuVisible != value)
            {
                _isContextMenuVisible = value;
                RaisePropertyChanged(nameof(IsContextMenuVisible));
            }
        }
    }

    public bool IsParentRoot => Model.IsParentRoot;

    protected NodeViewModel(CatalogNodeModel model, NodeViewModel parent)
    {
        // The icon color is taken from the parent before Model is set, and a node without a parent
        // starts with null. The drop flag is read from the constructor's model argument for the
        // same reason.
        IconColor = parent?.IconColor;
        IsAccessible = true;
        IsDropAllowed = model.GetIsDropAllowed();

        Model = model;
        Parent = parent;
        // GetComparer is virtual and runs inside this base constructor, so an override must not
        // depend on fields that its own class's constructor sets.
        _children = new SortedObservableCollection<NodeViewModel>(GetComparer());
        Children = new ReadOnlyObservableCollection<NodeViewModel>(_children);
        // Needs Model to be set. A new node with zero images flips NodeIsEmpty from false to true
        // here, but no handler can be attached yet, so NodeIsEmptyChanged reaches no one.
        SetNodeIsEmpty();

        Init();
    }

    /// <summary>
    /// Задать цвет иконки для текущей папки и её дочерних папок
    /// </summary>
    /// <param name="color">цвет иконки папки</param>
    public void SetIconColor(string color)
    {
        if (IconColor != color)
        {
            IconColor = color;

            foreach (var child in Children)
                child.SetIconColor(color);
        }
    }

    /// <summary>
    /// Возвращает контекстные меню в зависимости от типа узла
    /// </summary>
    protected abstract ObservableCollection<ICommonMenuItem> GetContextMenuItems();

    /// <summary>
    /// Возвращает конкретный компаратор дочернего вида модели
    /// </summary>
    protected virtual IComparer<NodeViewModel> GetComparer() => null;

    private void Init()
    {
        var commandsProvider = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
        NodeCommands = commandsProvider.NodeCommands;

        SubscribeModelEvents();

        // Caption starts as the raw model name, and callers may overwrite it later, for example
        // with a translation.
        Caption = Model.Name;
        IsVisible = Model.IsVisible;

        // A model that is already selected and visible publishes the selection events during
        // construction, before the subclass constructor body has run.
        if (!IsSelected && Model.IsSelected && Model.IsVisible)
            Select();
    }

    public virtual void RefreshCommands()
    {

    }

    internal abstract void PopulateWithChildNodes(NodeViewModel parentNode);

    public void RefreshChildren()
    {
        _children.Refresh();
    }

    public void RefreshRootAccessibility()
    {
        // Climbs to the highest ancestor whose parent is a root or absent, and refreshes that
        // node. For example, with A as root and the chain A > B > C, a call on C goes up to B; B's
        // parent A is a root, so B runs RefreshAccessibility.
        if (Parent != null && !Parent.IsRoot)
        {
            Parent.RefreshRootAccessibility();
            return;
        }

        RefreshAccessibility();
    }

    protected virtual void RefreshAccessibility()
    {

    }

    /// <summary>
    /// Both rename events are handled by OnNodeNameChanged. UnsubscribeModelEvents detaches the
    /// same seven handlers, so the two lists must be kept in step.
    /// </summary>
    private void SubscribeModelEvents()
    {
        Model.NodeSelected += OnNodeSelected;
        Model.ImagesCountUpdated += OnImagesCountUpdated;
        Model.NodeRenameOperationStarted += OnNodeNameChanged;
        Model.NodeRenameStarted += OnNodeRenameStarted;
        Model.NodeRenamed += OnNodeNameChanged;
        Model.ParentChanged += OnParentChanged;
        Model.VisibilityChanged += OnVisibilityChanged;

    }

    protected virtual void UnsubscribeModelEvents()
    {
        Model.NodeSelected -= OnNodeSelected;
        Model.ImagesCountUpdated -= OnImagesCountUpdated;
        Model.NodeRenameOperationStarted -= OnNodeNameChanged;
        Model.NodeRenameStarted -= OnNodeRenameStarted;
        Model.NodeRenamed -= OnNodeNameChanged;
        Model.ParentChanged -= OnParentChanged;
        Model.VisibilityChanged -= OnVisibilityChanged;
    }

    protected virtual void OnNodeSelected()
    {
        Select();
    }

    protected void OnNodeNameChanged(string name)
    {
        Caption = name;
    }

    protected virtual void OnParentChanged(CatalogNodeModel newParentNodeModel)
    {
        // The base behaviour after the model moves to another parent is only to recount images.
        RefreshImagesCount();
    }

    protected virtual void OnVisibilityChanged(bool isVisible)
    {
        // The check avoids a redundant set; the setter still refuses to hide the node when
        // CanBeHidden is false.
        if (IsVisible != isVisible)
            IsVisible = isVisible;
    }

    /// <summary>
    /// Разворачивает элементы, родительские для данного элемента, но не затрагивает его самого
    /// </summary>
    public void ExpandParentNodes() => Parent?.ExpandNode();

    /// <summary>
    /// Разворачивает данный элемент
    /// </summary>
    private void ExpandNode()
    {
        // Expands this node, then each ancestor up to the top.
        IsExpanded = true;
        Parent?.ExpandNode();
    }

    /// <summary>
    /// Сделать папку видимой в общей рабочей области
    /// </summary>
    public void Show()
    {
        ChangeVisibility(true);
    }

    /// <summary>
    /// Скрыть папку в общей рабочей области
    /// </summary>
    public void Hide()
    {
        ChangeVisibility(false);
    }

    private void ChangeVisibility(bool isVisible)
    {
        // This method does not set IsVisible itself. The property changes through
        // OnVisibilityChanged when the model raises VisibilityChanged.
        if (IsVisible != isVisible)
            Model.ChangeVisibility(isVisible);
    }

    protected virtual void Delete()
    {
        // The node is removed from its parent first, which may move the selection to a sibling,
        // and only then is its model removed.
        Parent?.DeleteChildNode(this);
        Model.Remove();
    }

    private void OnImagesCountUpdated()
    {
        RefreshImagesCount();
    }

    private void RaiseGalleryImagesRemoved(IReadOnlyCollection<IDAMImageModel> imageModels)
    {
        if (IsSelected)
        {
            Model.RaiseGalleryImagesRemoved(imageModels);
            return;
        }

        Parent?.RaiseGalleryImagesRemoved(imageModels);
    }


    private void Select()
    {
        // Publishes the view model first and then its model, on two events of the shared
        // aggregator. IsSelected is not changed here.
        EventContainer.EventInstance.EventAggregator.GetEvent<SelectedFolderViewModelChanged>().Publish(this);
        EventContainer.EventInstance.EventAggregator.GetEvent<SelectedNodeModelChanged>().Publish(Model);
    }

    internal void DeleteChildNode(NodeViewModel nodeViewModel)
    {
        // A node that is not among the children is ignored.
        var lastIndex = _children.IndexOf(nodeViewModel);
        if (lastIndex >= 0)
        {
            var childCount = _children.Count;
            if (nodeViewModel.IsSelected && childCount > 1)
            {
                // Selection moves to the next sibling, or to the previous one when the removed
                // child is last. For example, with 3 children and index 2 selected, index 1 is
                // chosen; with 2 children and index 1 selected, index 0 is chosen.
                var nextElementIndex = lastIndex + 1;

                if (nextElementIndex == childCount)
                    nextElementIndex = lastIndex - 1;

                var nextNodeViewModel = _children[nextElementIndex];

                nextNodeViewModel.IsSelected = true;

                // Besides marking the sibling selected, the shared SelectNode command is run with
                // the sibling's model.
                NodeCommands.SelectNode.Execute(nextNodeViewModel.Model);
            }
            else if (nodeViewModel.IsSelected && IsRoot && childCount == 1) // показ общей рабочей области после удаления дефолтной
            {
                // A selected sole child of a root is removed, and the model navigates to the
                // all-photos collection instead.
                Model.NavigateAllPhotosCollection();
            }

            // The child is removed only after the new selection has been made.
            _children.Remove(nodeViewModel);
        }
    }


    public virtual void AddChild(NodeViewModel viewModel, bool refreshImagesCount = true)
    {
        _children.Add(viewModel);

        // Pass false when adding many children at once, to skip a recount on each add.
        if (refreshImagesCount)
            RefreshImagesCount();
    }

    public void RemoveChild(NodeViewModel viewModel, bool refreshImagesCount)
    {
        // Images are recounted only when the child was actually present and removed.
        if (_children.Remove(viewModel) && refreshImagesCount)
            RefreshImagesCount();
    }
        
    public void MoveChildren(int oldIndex, int newIndex)
    {
        // Negative indices are ignored; any other indices go straight to Move.
        if (oldIndex < 0 || newIndex < 0)
            return;
            
        _children.Move(oldIndex, newIndex);
    }
        
    protected virtual void RefreshImagesCount()
    {
        RaisePropertyChanged(nameof(ImagesCount));
        SetNodeIsEmpty();
    }

    private void SetNodeIsEmpty()
    {
        // NodeIsEmptyChanged fires only on a change. For example, a count going from 3 to 0 turns
        // false into true and raises the event with true, while a count going from 0 to 0 raises
        // nothing.
        var lastState = NodeIsEmpty;
        var newState = ImagesCount == 0;

        NodeIsEmpty = newState;

        if (newState != lastState)
            NodeIsEmptyChanged?.Invoke(newState);
    }

    private void DeleteNodeCommandExecute()
    {
        Delete();
    }

    private void ChangeIsExpandedPropertyCommandExecute()
    {
        IsExpanded = !IsExpanded;
    }

    protected void RenameNodeCommandExecute()
    {
        Model.StartEditName();
    }

    protected virtual void AddToShortcutsExecute()
    {
        Model.AddToShortcuts();
    }

    protected virtual bool RenameNodeCommandCanExecute()
    {
        return true;
    }

    protected void RefreshMenuItemsCollection()
    {
        _contextMenuItems = null;
        RaisePropertyChanged(nameof(ContextMenuItems));
    }

    private void ChangeCategoryNameCommandExecute(EditableTextChangedEventArgs args)
    {
        // Edit mode is left before the rename starts. The new text is trimmed, so " Trip " becomes
        // "Trip", and the task is not awaited.
        IsCaptionEditing = false;
        Model.RenameAsync(args?.NewText.Trim()).DontAwait();
    }

    private void OnNodeRenameStarted()
    {
        IsCaptionEditing = true;
    }

    private void ItemsDroppedCommandExecute(DragEventArgs arg)
    {
        // Only the data payload is passed on, and a drop without data is dropped silently.
        if (arg.Data != null)
            ItemsDroppedCommandExecute(arg.Data);
    }

    protected abstract bool CanItemsDroppedCommandExecute(IDataObject data);

    protected abstract void ItemsDroppedCommandExecute(IDataObject data);
}
