using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Images;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.EventArgs;
using FenteNo.DAM.Core.Helpers;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Core.Storages;
using Prism.Events;

namespace FenteNo.DAM.Core.Managers
{
    /// <summary>
    /// The gallery's selection, kept in the DAM storage for the rest of the program: the current
    /// image and the multi-selected ones. It passes the keyboard's moves through the gallery
    /// (next, previous, up, down, row ends, first, last, page up and down, select and deselect
    /// all) and tells the gallery when the catalog is ready to be shown.
    /// </summary>
    public class GalleryManager
    {
        private readonly object _sync = new();
        private readonly DAMStorage _storage;
        private readonly IPreviewManager _previewManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly List<IDAMImageModel> _multiselected = new();
        private readonly INodeManager _nodeManager;

        public GalleryManager(DAMStorage storage, INodeManager nodeManager, IPreviewManager previewManager, IDAMSettings settings, IEventAggregator eventAggregator)
        {
            _storage = storage;
            _previewManager = previewManager;
            _eventAggregator = eventAggregator;
            _nodeManager = nodeManager;
            PreferredPreviewSize = PreferredItemHeightHelper.ToPreviewSize(settings.SelectedGalleryItemHeight);
        }

        public event Action<bool> NextImageSelected;

        public event Action PreviousImageSelected;

        public event Action UpperImageSelected;

        public event Action LowerImageSelected;

        public event Action FirstInRowImageSelected;

        public event Action LastInRowImageSelected;

        public event Action FirstImageSelected;

        public event Action LastImageSelected;

        public event Action PageUpImageSelected;

        public event Action PageDownImageSelected;

        public event Action AllImagesSelected;

        public event Action AllImagesDeselected;

        /// <summary>
        /// Raised to keep the gallery from selecting an image by itself after its next layout.
        /// </summary>
        public event Action DisableAutoselect;

        /// <summary>
        /// Raised once the catalog's nodes are made; a handler added after that is called at once.
        /// </summary>
        public event Action ReadyForImagesLoading
        {
            add => _nodeManager.AllNodesInitialized += value;
            remove => _nodeManager.AllNodesInitialized -= value;
        }

        public IDAMImageModel CurrentSelectedModel { get; private set; }

        public IPreviewImage CurrentSelectedPreview { get; private set; }

        /// <summary>
        /// The gallery's images in their shown order.
        /// </summary>
        public IRelativeImageModelProvider ImageSelector { get; set; }

        /// <summary>
        /// The preview size the gallery's tiles need.
        /// </summary>
        public PreviewSizeEnum PreferredPreviewSize { get; private set; }

        /// <summary>
        /// Makes the image the current one and tells the program, and the panels that show its
        /// information.
        /// </summary>
        public void SelectImage(IDAMImageModel imageModel, IPreviewImage previewImage)
        {
            CurrentSelectedModel = imageModel;
            CurrentSelectedPreview = previewImage;
            _storage.SelectedModel = imageModel;
            _eventAggregator.GetEvent<SelectedImageModelChanged>().Publish(new SelectedImageChangedParameters(imageModel));
            // The Info tab and the library's EXIF panel show the image's information from this.
            _eventAggregator.GetEvent<SelectedImageModelUpdated>().Publish(imageModel);
        }

        /// <summary>
        /// Adds the image to the selection, or with isSelected false takes it out.
        /// </summary>
        public void AddImageToMultiselectedCollection(IDAMImageModel imageModel, bool isSelected)
        {
            if (!isSelected)
            {
                RemoveImageFormMultiSelected(imageModel);
                return;
            }

            lock (_sync)
            {
                if (imageModel != null && !_multiselected.Contains(imageModel))
                {
                    _multiselected.Add(imageModel);
                }

                UpdateStorage();
            }
        }

        public void AddImagesToMultiselectedCollection(IEnumerable<IDAMImageModel> imageModels)
        {
            lock (_sync)
            {
                foreach (IDAMImageModel imageModel in imageModels)
                {
                    if (imageModel != null && !_multiselected.Contains(imageModel))
                    {
                        _multiselected.Add(imageModel);
                    }
                }

                UpdateStorage();
            }
        }

        public void RemoveImageFormMultiSelected(IDAMImageModel imageModel)
        {
            lock (_sync)
            {
                _multiselected.Remove(imageModel);
                UpdateStorage();
            }
        }

        public void ClearMultiselectedModels()
        {
            lock (_sync)
            {
                _multiselected.Clear();
                UpdateStorage();
            }
        }

        /// <summary>
        /// The selected images, in the order they were selected.
        /// </summary>
        public IReadOnlyCollection<IDAMImageModel> GetMultiselectedImageModels()
        {
            lock (_sync)
            {
                return _multiselected.ToList();
            }
        }

        /// <summary>
        /// The selected images, or the current one when none is multi-selected.
        /// </summary>
        public IReadOnlyCollection<IDAMImageModel> GetSelectedImageModels()
        {
            IReadOnlyCollection<IDAMImageModel> selected = GetMultiselectedImageModels();
            return selected.Count > 0 || CurrentSelectedModel == null ? selected : new[] { CurrentSelectedModel };
        }

        /// <summary>
        /// Takes removed images out of the selection; when the current image goes, the one after
        /// it (or before it, at the end) becomes current.
        /// </summary>
        public void GalleryImagesUpdated(ImagesUpdatedArgs args)
        {
            if (args.UpdateMode != ImagesUpdateModeEnum.Remove)
            {
                return;
            }

            lock (_sync)
            {
                _multiselected.RemoveAll(image => args.ChildImages.Contains(image));
                UpdateStorage();
            }

            IDAMImageModel current = CurrentSelectedModel;
            if (current != null && args.ChildImages.Contains(current))
            {
                IDAMImageModel next = GetNeighbour(current, 1, args.ChildImages) ?? GetNeighbour(current, -1, args.ChildImages);
                SelectImage(next, null);
            }
        }

        /// <summary>
        /// Cancels the previews asked for and not made yet.
        /// </summary>
        public void ClearImagesPreviewsQueue()
        {
            _previewManager.ClearQueue();
        }

        public void SetPreferredItemHeight(PreferredItemHeightEnum itemHeight)
        {
            PreferredPreviewSize = PreferredItemHeightHelper.ToPreviewSize(itemHeight);
        }

        public void SelectNextImage(bool isAfterRemove = false) => NextImageSelected?.Invoke(isAfterRemove);

        public void SelectPreviousImage() => PreviousImageSelected?.Invoke();

        public void SelectUpperImage() => UpperImageSelected?.Invoke();

        public void SelectLowerImage() => LowerImageSelected?.Invoke();

        public void SelectFirstInRowImage() => FirstInRowImageSelected?.Invoke();

        public void SelectLastInRowImage() => LastInRowImageSelected?.Invoke();

        public void SelectFirstImage() => FirstImageSelected?.Invoke();

        public void SelectLastImage() => LastImageSelected?.Invoke();

        public void SelectPageUpImage() => PageUpImageSelected?.Invoke();

        public void SelectPageDownImage() => PageDownImageSelected?.Invoke();

        public void SelectAllImages() => AllImagesSelected?.Invoke();

        public void DeselectAllImages() => AllImagesDeselected?.Invoke();

        private IDAMImageModel GetNeighbour(IDAMImageModel image, int direction, IReadOnlyCollection<IDAMImageModel> removed)
        {
            IRelativeImageModelProvider selector = ImageSelector;
            if (selector == null)
            {
                return null;
            }

            for (int offset = direction; ; offset += direction)
            {
                IDAMImageModel neighbour = selector.GetImageModelRelativeTo(image.Guid, offset);
                if (neighbour == null || !removed.Contains(neighbour))
                {
                    return neighbour;
                }
            }
        }

        private void UpdateStorage()
        {
            _storage.MultiselectedModels = _multiselected.ToList();
        }
    }
}
