using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using FenteNo.DAM.Core.EventArgs;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Models.Filtering;
using FenteNo.DAM.Infrastructure.DataModels;
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Core.Models.Nodes
{
    /// <summary>
    /// A node of the catalog tree (a shortcut, a calendar period, an import) as the photo
    /// manager's views select it: its place in the tree, its images and how they are sorted and
    /// filtered. Changes that reach beyond the node go through the node manager that made it.
    /// </summary>
    public class CatalogNodeModel
    {
        private readonly List<CatalogNodeModel> _children = new();
        private readonly ReadOnlyCollection<CatalogNodeModel> _childrenView;
        private List<IDAMImageModel> _images = new();

        public CatalogNodeModel(long id, string name, string title = null)
        {
            Id = id;
            Name = name;
            Title = title ?? name;
            _childrenView = _children.AsReadOnly();
            ImagesFilter = new ImagesFilter(new SortSettingsDataModel(SortTypeEnum.CaptureTime, ListSortDirection.Descending));
        }

        public event Action<IEnumerable<CatalogNodeModel>> ChildrenAdded;

        public event Action<NodeRemovedArgs> NodeRemoved;

        public event Action ImagesCountUpdated;

        public event Action NodeSelected;

        /// <summary>
        /// Raised with the new name while a rename is being carried out.
        /// </summary>
        public event Action<string> NodeRenameOperationStarted;

        /// <summary>
        /// Raised when the name is to be edited in place.
        /// </summary>
        public event Action NodeRenameStarted;

        public event Action<string> NodeRenamed;

        public event Action<CatalogNodeModel> ParentChanged;

        public event Action<bool> VisibilityChanged;

        public event Action<string> TitleChanged;

        public long Id { get; }

        public string Name { get; private set; }

        /// <summary>
        /// The name the gallery's header shows for the node.
        /// </summary>
        public string Title { get; private set; }

        public float Order { get; set; }

        public bool IsVisible { get; private set; } = true;

        public bool IsSelected { get; internal set; }

        public virtual bool CanBeHidden => false;

        public virtual bool CanDragImages => true;

        public CatalogNodeModel Parent { get; private set; }

        public bool IsParentRoot => Parent != null && Parent.Parent == null;

        public ImagesFilter ImagesFilter { get; }

        /// <summary>
        /// The child nodes; lock the collection to read it while the tree may change.
        /// </summary>
        public IReadOnlyCollection<CatalogNodeModel> Children => _childrenView;

        public IReadOnlyCollection<IDAMImageModel> Images => _images;

        internal NodeManager Owner { get; set; }

        public int GetImagesCount() => _images.Count;

        public bool HasImages() => _images.Count > 0;

        public virtual bool GetIsDropAllowed() => false;

        /// <summary>
        /// Adds the images the node does not hold yet.
        /// </summary>
        public void AddChildImageModels(IEnumerable<IDAMImageModel> images)
        {
            List<IDAMImageModel> newImages = images.Where(image => !_images.Contains(image)).ToList();
            if (newImages.Count > 0)
            {
                SetImages(_images.Concat(newImages));
            }
        }

        public void SetSortSettings(SortSettingsDataModel sortSettings)
        {
            ImagesFilter.SetSortSettings(sortSettings);
            Owner?.OnNodeFilterChanged(this);
        }

        public void SetFilterSettings(FilterTypeEnum filter)
        {
            ImagesFilter.SetAttributesFilter(filter);
            Owner?.OnNodeFilterChanged(this);
        }

        public void SetRawJpgFilterSettings(RawJpgPairDisplayOptions option)
        {
            ImagesFilter.SetRawJpgFilter(option);
            Owner?.OnNodeFilterChanged(this);
        }

        public void StartEditName() => NodeRenameStarted?.Invoke();

        /// <summary>
        /// Renames a node that can be renamed to the new name; a blank name, or a node that keeps
        /// its name, tells its views the name it keeps.
        /// </summary>
        public Task RenameAsync(string newName)
        {
            if (string.IsNullOrWhiteSpace(newName) || newName == Name || !CanRename)
            {
                NodeRenamed?.Invoke(Name);
                return Task.CompletedTask;
            }

            NodeRenameOperationStarted?.Invoke(newName);
            Name = newName;
            Title = newName;
            NodeRenamed?.Invoke(newName);
            TitleChanged?.Invoke(newName);
            return Task.CompletedTask;
        }

        public void ChangeVisibility(bool isVisible)
        {
            if (IsVisible == isVisible || (!isVisible && !CanBeHidden))
            {
                return;
            }

            IsVisible = isVisible;
            Owner?.OnNodeVisibilityChanged(this);
            VisibilityChanged?.Invoke(isVisible);
        }

        /// <summary>
        /// Takes the node out of the tree.
        /// </summary>
        public virtual void Remove()
        {
            Parent?.RemoveChild(this, true);
        }

        public void AddToShortcuts() => Owner?.AddShortcut(this, null);

        /// <summary>
        /// Pins the node among the shortcuts right after the shortcut with the alias.
        /// </summary>
        public virtual void AddToShortcuts(string favoriteAlias) => Owner?.AddShortcut(this, favoriteAlias);

        public virtual void RemoveFromShortcuts() => Owner?.RemoveShortcut(this);

        /// <summary>
        /// Binds the images to the node; nodes whose images follow a rule take none.
        /// </summary>
        public virtual Task BindImagesToNodeAsync(List<IDAMImageModel> images) => Task.CompletedTask;

        public void NavigateAllPhotosCollection() => Owner?.SelectAllPhotos();

        public void RaiseGalleryImagesRemoved(IReadOnlyCollection<IDAMImageModel> images) => Owner?.PublishImagesRemoved(images);

        protected virtual bool CanRename => false;

        internal void RaiseNodeSelected() => NodeSelected?.Invoke();

        internal void SetVisibility(bool isVisible) => IsVisible = isVisible;

        internal void AddChildren(IReadOnlyCollection<CatalogNodeModel> children)
        {
            if (children.Count == 0)
            {
                return;
            }

            lock (_childrenView)
            {
                foreach (CatalogNodeModel child in children)
                {
                    child.Parent = this;
                    child.Owner ??= Owner;
                    _children.Add(child);
                }
            }

            foreach (CatalogNodeModel child in children)
            {
                child.ParentChanged?.Invoke(this);
                OnChildAdded(child);
            }

            ChildrenAdded?.Invoke(children);
        }

        internal void RemoveChild(CatalogNodeModel child, bool refreshImagesCount)
        {
            bool isRemoved;
            lock (_childrenView)
            {
                isRemoved = _children.Remove(child);
            }

            if (isRemoved)
            {
                child.Parent = null;
                child.NodeRemoved?.Invoke(new NodeRemovedArgs(refreshImagesCount));
                OnChildRemoved(child);
            }
        }

        protected virtual void OnChildAdded(CatalogNodeModel child)
        {
        }

        protected virtual void OnChildRemoved(CatalogNodeModel child)
        {
        }

        /// <summary>
        /// Replaces the node's images, telling its views when their count changed; returns the
        /// images that joined.
        /// </summary>
        internal IReadOnlyCollection<IDAMImageModel> SetImages(IEnumerable<IDAMImageModel> images)
        {
            List<IDAMImageModel> newImages = images.ToList();
            List<IDAMImageModel> old = _images;
            var joined = newImages.Except(old).ToList();
            _images = newImages;
            if (joined.Count > 0 || newImages.Count != old.Count)
            {
                ImagesCountUpdated?.Invoke();
            }

            return joined;
        }
    }
}
