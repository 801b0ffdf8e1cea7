/*
 * Tracks which gallery view models are multi-selected. Each change also sets the view model's own
 * flag, updates the gallery manager's multiselect collection and raises CollectionChanged. A
 * sorted set of gallery indexes is kept alongside the hash set so that previous and next can cycle
 * through the selected positions in order. The two sets are updated separately from the indexes
 * callers pass, so callers must pass indexes that match the images.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Gallery.ViewModels;
using Common.Infrastructure.Extensions;

namespace FenteNo.DAM.Gallery.Models;

public class MultiselectedImagesCollection : INotifyCollectionChanged
{
    private readonly HashSet<GalleryImageViewModel> _multiselectedImages;
    private readonly GalleryManager _galleryManager;
    /// <summary>
    /// Holds the gallery positions of the selection in ascending order, for cycling and for
    /// GetMinSelectedImageIndex.
    /// </summary>
    private readonly SortedSet<int> _sortedSelectedImagesIndexes;
    
    public MultiselectedImagesCollection(GalleryManager galleryManager)
    {
        _galleryManager = galleryManager.OrThrowIfNull(nameof(galleryManager));
        _multiselectedImages = new HashSet<GalleryImageViewModel>();
        _sortedSelectedImagesIndexes = new SortedSet<int>();
    }

    public event NotifyCollectionChangedEventHandler CollectionChanged;
    
    public int Count => _multiselectedImages.Count;

    /// <summary>
    /// Returns whichever element the hash set enumerates last, or null when it is empty.
    /// </summary>
    public GalleryImageViewModel LastSelected => _multiselectedImages?.LastOrDefault();

    public void Add(GalleryImageViewModel image, int imageIndex)
    {
        if (image == null)
        {
            throw new ArgumentNullException(nameof(image));
        }

        // HashSet.Add returns false for an image that is already selected, so a duplicate changes
        // no flag, index or event.
        if (_multiselectedImages.Add(image))
        {
            image.SetIsMultiSelected(true);
            _sortedSelectedImagesIndexes.Add(imageIndex);
            _galleryManager.AddImageToMultiselectedCollection(image.Model.DamModel, true);
            RaiseCollectionChanged(NotifyCollectionChangedAction.Add, image);
        }
    }

    /// <summary>
    /// With fewer than two selected images it returns -1. Example with indexes {2,5,9}: imageIndex
    /// 5 gives position 0, so 2. imageIndex 2 gives position -1, which wraps to the last position,
    /// so 9. An index not in the set gives position -2 and also wraps to the last.
    /// </summary>
    public int GetPreviousIndexInMultiselect(int imageIndex)
    {
        int selectedIndex = -1;
        if (_multiselectedImages.Count > 1)
        {
            var index = _sortedSelectedImagesIndexes.ToList().IndexOf(imageIndex) - 1;
            if (index < 0)
            {
                index = _sortedSelectedImagesIndexes.Count - 1;
            }

            selectedIndex = _sortedSelectedImagesIndexes.ElementAt(index);
        }

        return selectedIndex;
    }

    /// <summary>
    /// Example with indexes {2,5,9}: imageIndex 9 gives position 3, which wraps to 0, so 2. An
    /// index not in the set gives position 0, so the smallest index.
    /// </summary>
    public int GetNextIndexInMultiselect(int imageIndex)
    {
        int selectedIndex = -1;
        if (_multiselectedImages.Count > 1)
        {
            var index = _sortedSelectedImagesIndexes.ToList().IndexOf(imageIndex) + 1;
            if (index >= _sortedSelectedImagesIndexes.Count)
            {
                index = 0;
            }

            selectedIndex = _sortedSelectedImagesIndexes.ElementAt(index);
        }

        return selectedIndex;
    }

    public void Remove(GalleryImageViewModel image, int imageIndex)
    {
        if (image == null)
        {
            throw new ArgumentNullException(nameof(image));
        }
        // Unknown images are ignored. The index passed is removed only for a selected image.
        if (_multiselectedImages.Contains(image))
        {
            image.SetIsMultiSelected(false);
            _multiselectedImages.Remove(image);
            _sortedSelectedImagesIndexes.Remove(imageIndex);
            _galleryManager.RemoveImageFormMultiSelected(image.Model.DamModel);
            RaiseCollectionChanged(NotifyCollectionChangedAction.Remove, image);
        }
    }

    /// <summary>
    /// The union skips images already selected. Every selected image, old and new, is flagged
    /// again. The gallery manager receives all the images passed in, and the event carries the
    /// whole set as its item.
    /// </summary>
    public void AddRange(List<GalleryImageViewModel> images, int startIndex, int endIndex)
    {
        if (images == null)
        {
            throw new ArgumentNullException(nameof(images));
        }
        _multiselectedImages.UnionWith(images);
        
        foreach(GalleryImageViewModel galleryImageViewModel in _multiselectedImages)
        {
            galleryImageViewModel.SetIsMultiSelected(true);
        }
        
        // Adds startIndex to endIndex inclusive, so 3 to 5 adds 3, 4 and 5. If startIndex is
        // greater than endIndex, no index is added.
        FillSelectedImagesIndexes(startIndex, endIndex);
        _galleryManager.AddImagesToMultiselectedCollection(images.Select(image => image.Model.DamModel));
        RaiseCollectionChanged(NotifyCollectionChangedAction.Add);
    }

    public void Clear()
    {
        if (_multiselectedImages.Any())
        {
            foreach (GalleryImageViewModel image in _multiselectedImages)
            {
                image.SetIsMultiSelected(false);
            }

            _multiselectedImages.Clear();
            _galleryManager.ClearMultiselectedModels();
            RaiseCollectionChanged(NotifyCollectionChangedAction.Remove);
        }

        // The indexes are cleared even when no image was selected, so stale indexes from AddRange
        // or Add do not survive.
        _sortedSelectedImagesIndexes.Clear();
    }

    public bool Contains(GalleryImageViewModel image)
    {
        if (image == null)
        {
            throw new ArgumentNullException(nameof(image));
        }
        return _multiselectedImages.Contains(image);
    }   
    /// <summary>
    /// SortedSet enumerates in ascending order, so First is the smallest selected index, and -1
    /// means nothing is selected.
    /// </summary>
    public int GetMinSelectedImageIndex()
    {
        return _sortedSelectedImagesIndexes.Any() ? _sortedSelectedImagesIndexes.First() : -1;
    }

    /// <summary>
    /// Clears the super-selection on the first selected image that has it, if any.
    /// </summary>
    internal void ClearSuperSelection()
    {
        _multiselectedImages.FirstOrDefault(x => x.IsSuperSelected)?.SetSuperSelected(false);
    }

    private void FillSelectedImagesIndexes(int startIndex, int endIndex)
    {
        for (int i = startIndex; i <= endIndex; i++)
        {
            _sortedSelectedImagesIndexes.Add(i);
        }
    }

    /// <summary>
    /// The hash set is not an IList, so it is passed to the single-item constructor as one changed
    /// item.
    /// </summary>
    private void RaiseCollectionChanged(NotifyCollectionChangedAction action)
    {
        if (CollectionChanged != null)
        {
            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(action, _multiselectedImages);
            CollectionChanged?.Invoke(this, args);
        }
    }

    private void RaiseCollectionChanged(NotifyCollectionChangedAction action, object item)
    {
        if (CollectionChanged != null)
        {
            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(action, item);
            CollectionChanged?.Invoke(this, args);
        }
    }

    private void RaiseCollectionChanged(NotifyCollectionChangedAction action, IList items)
    {
        if (CollectionChanged != null)
        {
            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(action, items);
            CollectionChanged?.Invoke(this, args);
        }
    }
}
