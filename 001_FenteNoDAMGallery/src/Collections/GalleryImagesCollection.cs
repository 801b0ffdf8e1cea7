/*
 * Holds the gallery's image view models as an observable list and keeps three side structures in
 * step with it from the insert, remove and clear overrides: a Guid-keyed lookup, the range of
 * image dates, and a behavior hook on each item. Selection is tracked as a current super-selected
 * image, a last-selected image, the index last touched and a MultiselectedImagesCollection that
 * holds every multi-selected image with its position. Images report clicks back through the
 * explicit IGalleryImageViewModelBehavior methods, which call the public selection methods. Every
 * change in the multiselect set raises SelectedCollectionChanged and pushes the new count to the
 * gallery events.
 */
namespace FenteNo.DAM.Gallery.Collections;

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Gallery.Interfaces;
using FenteNo.DAM.Gallery.Models;
using FenteNo.DAM.Gallery.ViewModels;

public class GalleryImagesCollection
    : RangeObservableCollection<GalleryImageViewModel>, IRelativeImageModelProvider,
        IGalleryImageViewModelBehavior<GalleryImageViewModel>
{
    /// <summary>
    /// Filled in InsertItem and emptied in RemoveItem and ClearItems; items whose Guid is null or
    /// empty are never added, so they cannot be found by GetImageModelRelativeTo.
    /// </summary>
    private readonly Dictionary<string, GalleryImageViewModel> _cache;
    /// <summary>
    /// Starts at -1 and holds the IndexOf of the item most recently touched, which is passed as the
    /// position to the multiselect Add and Remove calls.
    /// </summary>
    private int _currentImagePosition = -1;
    private readonly MultiselectedImagesCollection _multiselectedImages;
    private readonly GalleryEventsGroup _galleryEvents;
    /// <summary>
    /// Replaced on each UpdateImagesPreviews call after the previous source is cancelled, so only
    /// the newest run holds a live token.
    /// </summary>
    private CancellationTokenSource _updatePreviewCancellation;

    public int CurrentImagePosition => _currentImagePosition;

    public int SelectedCount => _multiselectedImages.Count;

    public GalleryImageViewModel CurrentSelectedImage { get; private set; }

    public GalleryImageViewModel LastSelectedImage { get; private set; }

    public DateTime MaxImageDate { get; private set; }

    public DateTime MinImageDate { get; private set; }

    public event Action<GalleryImageViewModel> CurrentImageChanged;

    public event Action SelectedCollectionChanged;

    /// <summary>
    /// A null mediator container leaves _galleryEvents null, and count changes are then not pushed
    /// anywhere.
    /// </summary>
    public GalleryImagesCollection(MultiselectedImagesCollection multiselectedImages, IEventMediatorContainer eventMediatorContainer)
        : base()
    {
        _cache = new Dictionary<string, GalleryImageViewModel>();
        _multiselectedImages = multiselectedImages;
        _multiselectedImages.CollectionChanged += OnMultiselectedImagesChanged;
        _galleryEvents = eventMediatorContainer?.GetEvents<GalleryEventsGroup>();

        InitDateIntervals();
    }

    public void SelectAll()
    {
        if (Count > 0)
        {
            // MultiselectRange takes an inclusive end, so the range ends at the last index.
            MultiselectRange(0, Count - 1);
        }
    }

    /// <summary>
    /// The whole selection, super-selection included, is cleared first, and then the current image,
    /// if there is one, is put back as the only super-selected member, so the current item survives
    /// a deselect.
    /// </summary>
    public void DeselectAll()
    {
        LastSelectedImage = null;

        _multiselectedImages.ClearSuperSelection();
        _multiselectedImages.Clear();
        if (CurrentSelectedImage != null)
        {
            LastSelectedImage = CurrentSelectedImage;
            CurrentSelectedImage.SetSuperSelected(true);
            _multiselectedImages.Add(CurrentSelectedImage, _currentImagePosition);
        }
    }

    /// <summary>
    /// Example: items A, B, C with B's Guid and offset -1 return A's DAM model; offset 2 reaches
    /// index 3, which is out of range, so null is returned, as it is for an unknown Guid.
    /// </summary>
    public IDAMImageModel GetImageModelRelativeTo(string modelGuid, int offset)
    {
        _cache.TryGetValue(modelGuid, out var viewModel);

        if (viewModel != null)
        {
            var sourceIndex = IndexOf(viewModel);
            if ((Count > 0) && (sourceIndex >= 0))
            {
                var offsetIndex = sourceIndex + offset;
                if ((offsetIndex < Count) && (offsetIndex >= 0))
                {
                    return ((GalleryImageViewModel)Items[offsetIndex]).Model.DamModel;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Walks the row from first to last inclusive and returns at once if either image is not in the
    /// row or first comes after last; afterwards _currentImagePosition holds the index of the last
    /// image walked.
    /// </summary>
    public void SetCurrentItemWithoutSuperSelection(GalleryImagesRowViewModel row, GalleryImageViewModel first, GalleryImageViewModel last, bool selectRow, bool setCurrentToFirst)
    {
        var firstIndex = row.Images.IndexOf(first);
        var lastIndex = row.Images.IndexOf(last);
        if (firstIndex < 0 || lastIndex < 0 || firstIndex > lastIndex)
        {
            return;
        }

        for (var i = firstIndex; i <= lastIndex; ++i)
        {
            var image = row.Images[i];
            _currentImagePosition = IndexOf(image);
            var isImageMultiselected = _multiselectedImages.Contains(image);

            // The super-selected image is never added or removed here, so the current item stays
            // in the selection whatever selectRow says.
            if (image.IsSuperSelected)
            {
                continue;
            }

            if (isImageMultiselected && !selectRow)
            {
                _multiselectedImages.Remove(image, _currentImagePosition);
            }
            else if (!isImageMultiselected & selectRow)
            {
                _multiselectedImages.Add(image, _currentImagePosition);
            }
        }

        // Only the current image changes here; the super-selected flag is left as it was, as the
        // method name says.
        var current = setCurrentToFirst ? first : last;

        if (current != null)
        {
            SetCurrentSelectedImage(current);
        }
    }

    /// <summary>
    /// Moves the current marker to the previous multiselect member; if the returned index is
    /// outside 0..Count-1, SuperSelectByImageIndex ignores it and nothing changes.
    /// </summary>
    public void SelectPrevious()
    {
        if (CurrentSelectedImage != null)
        {
            var currentIndex = IndexOf(CurrentSelectedImage);
            var searchIndex = _multiselectedImages.GetPreviousIndexInMultiselect(currentIndex);
            SuperSelectByImageIndex(searchIndex);
        }
    }

    public void SelectNext()
    {
        if (CurrentSelectedImage != null)
        {
            var currentIndex = IndexOf(CurrentSelectedImage);
            var searchIndex = _multiselectedImages.GetNextIndexInMultiselect(currentIndex);
            SuperSelectByImageIndex(searchIndex);
        }
    }

    /// <summary>
    /// Three cases: if current is given and not super-selected while next is already selected,
    /// current is removed; else a selected, non-super-selected next is removed; otherwise next is
    /// added. A null next clears the whole set. CurrentSelectedImage is not changed.
    /// </summary>
    public void SetCurrentItemWithoutSuperSelection(GalleryImageViewModel next, GalleryImageViewModel current = null)
    {
        if (next != null)
        {
            _currentImagePosition = IndexOf(next);
            var isImageMultiselected = _multiselectedImages.Contains(next);
            if (current?.IsSuperSelected == false && isImageMultiselected)
            {
                _multiselectedImages.Remove(current, IndexOf(current));
            }
            else if (isImageMultiselected && next.IsSuperSelected == false)
            {
                _multiselectedImages.Remove(next, _currentImagePosition);
            }
            else
            {
                _multiselectedImages.Add(next, _currentImagePosition);
            }

            LastSelectedImage = next;
        }
        else
        {
            _multiselectedImages.Clear();
        }
    }

    /// <summary>
    /// Each model is found by a linear Guid search and models not in the collection are skipped;
    /// SelectedCollectionChanged is raised once more at the end, on top of the raises from the
    /// multiselect events.
    /// </summary>
    public void SetItemsMultiselected(List<IDAMImageModel> imageModels)
    {
        foreach (var imageModel in imageModels)
        {
            var forDeselect = this.FirstOrDefault(i => i.GuidEquals(imageModel.Guid));
            if (forDeselect != null)
            {
                var positionInCollection = IndexOf(forDeselect);
                _multiselectedImages.Add(forDeselect, positionInCollection);
            }
        }

        SelectedCollectionChanged?.Invoke();
    }

    /// <summary>
    /// Does nothing when viewModel is already current. When the new item is outside the existing
    /// selection, the selection is reset to that item alone; when it is inside, the selection is
    /// kept and only the super-selection moves. A null viewModel clears the selection and leaves no
    /// current image.
    /// </summary>
    public void SetCurrentItem(GalleryImageViewModel viewModel)
    {
        if (viewModel != CurrentSelectedImage)
        {
            if (viewModel != null)
            {
                if (_multiselectedImages.Count > 0)
                {
                    _multiselectedImages.ClearSuperSelection();
                    if (!_multiselectedImages.Contains(viewModel))
                    {
                        _multiselectedImages.Clear();
                    }
                }

                _currentImagePosition = IndexOf(viewModel);

                viewModel.SetSuperSelected(true);
                _multiselectedImages.Add(viewModel, _currentImagePosition);
            }
            else
            {
                _multiselectedImages.Clear();
            }

            CurrentSelectedImage?.SetSuperSelected(false);
            SetCurrentSelectedImage(viewModel);
        }
    }

    /// <summary>
    /// Example with Count 5: index 5 selects item 4, index 2 selects item 2, and -1 or 7 fall back
    /// to SetCurrentFirstItem; with Count 0 every index falls back and ends in
    /// SetCurrentItem(null).
    /// </summary>
    public void SetCurrentItemByIndex(int itemIndex)
    {
        if ((itemIndex == Count) && (Count > 0))
        {
            var index = itemIndex - 1;
            SetCurrentItem(this[index]);
        }
        else if ((itemIndex >= 0) && (itemIndex < Count))
        {
            var image = this[itemIndex];
            SetCurrentItem(image);
        }
        else
        {
            SetCurrentFirstItem();
        }
    }

    /// <summary>
    /// Runs in the background without being awaited; DontAwaitLogError receives the task so that
    /// its failures are logged.
    /// </summary>
    public void UpdateImagesPreviews()
    {
        _updatePreviewCancellation?.Cancel();
        _updatePreviewCancellation = new CancellationTokenSource();
        var token = _updatePreviewCancellation.Token;
        Task.Run(() => UpdateAllPreview(token)).DontAwaitLogError();
    }

    private void UpdateAllPreview(CancellationToken token)
    {
        try
        {
            // ToList takes a copy first, so the loop walks a fixed list even if the collection
            // changes meanwhile.
            this.ToList().ForEachNullSafe(item => { item.Model?.DamModel?.EnqueueUpdatePreview(token); });
        }
        catch (Exception e)
        {
            Log.Error(e);
        }
    }

    /// <summary>
    /// Prefers the item whose Guid matches the SelectedDocumentGuid saved in settings, then the
    /// first item; an empty collection ends in SetCurrentItem(null).
    /// </summary>
    public void SetCurrentFirstItem()
    {
        var selectedDocumentGuid = SettingsProvider.DAMSettings.SelectedDocumentGuid;
        var forSelection = this.FirstOrDefault(img => img.GuidEquals(selectedDocumentGuid));
        if (forSelection != null)
        {
            SetCurrentItem(forSelection);
        }
        else
        {
            var first = this.FirstOrDefault();
            SetCurrentItem(first);
        }
    }

    protected override void ClearItems()
    {
        // Resets the date range and the cache before the base clear raises its reset notification.
        InitDateIntervals();
        _cache.Clear();

        base.ClearItems();
    }

    protected override void RemoveItem(int index)
    {
        // Requires Model to be non-null for the item being removed.
        var guid = Items[index].Model.Guid;
        if (guid != null)
        {
            _cache.Remove(guid);
        }
        base.RemoveItem(index);
    }

    protected override void InsertItem(int index, GalleryImageViewModel item)
    {
        // Widens the date range and caches the item before base.InsertItem notifies listeners; a
        // duplicate Guid overwrites the cache entry with the newer item.
        var captureTime = item.Model.GetImageDateTime();
        SetDateIntervals(captureTime);

        var itemGuid = item.Model.Guid;
        if (!string.IsNullOrEmpty(itemGuid))
        {
            _cache[itemGuid] = item;
        }

        // Routes this image's selection gestures to the explicit interface methods below.
        item.SetBehavior(this);
        base.InsertItem(index, item);
    }

    /// <summary>
    /// Only ever widens the range: after InitDateIntervals, the first inserted time T sets both Min
    /// and Max to T.
    /// </summary>
    private void SetDateIntervals(in DateTime captureTime)
    {
        if (MinImageDate > captureTime)
        {
            MinImageDate = captureTime;
        }

        if (MaxImageDate < captureTime)
        {
            MaxImageDate = captureTime;
        }
    }

    /// <summary>
    /// Accepts the two ends in either order and includes both: start 7 and end 3 give first 3, last
    /// 7 and five images, at indices 3 to 7. A negative end throws.
    /// </summary>
    private void MultiselectRange(in int startImageIndex, in int endImageIndex)
    {
        if ((startImageIndex < 0) || (endImageIndex < 0))
        {
            throw new ArgumentOutOfRangeException();
        }

        var first = Math.Min(endImageIndex, startImageIndex);
        var last = Math.Max(endImageIndex, startImageIndex);
        var orderedSelectedImages = this.Skip(first).Take(last - first + 1).ToList();
        _multiselectedImages.AddRange(orderedSelectedImages, first, last);
    }

    private void InitDateIntervals()
    {
        // Starts with an inverted range (max at the calendar minimum, min at its maximum), so any
        // real date replaces both bounds.
        MaxImageDate = CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime;
        MinImageDate = CultureInfo.CurrentCulture.Calendar.MaxSupportedDateTime;
    }

    private void OnMultiselectedImagesChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        SelectedCollectionChanged?.Invoke();
        _galleryEvents?.MultiSelectCountChanged.Push(SelectedCount);
    }

    void IGalleryImageViewModelBehavior<GalleryImageViewModel>.ImageSelected(GalleryImageViewModel sender) =>
        SetCurrentItem(sender);

    /// <summary>
    /// Adds sender only when it is not already flagged IsMultiSelected, so the set gets no
    /// duplicate entry.
    /// </summary>
    void IGalleryImageViewModelBehavior<GalleryImageViewModel>.ImageMultiSelected(GalleryImageViewModel sender)
    {
        var imageIndex = IndexOf(sender);

        if (!sender.IsMultiSelected)
        {
            _multiselectedImages.Add(sender, imageIndex);
        }
    }

    void IGalleryImageViewModelBehavior<GalleryImageViewModel>.ImageUnselected(GalleryImageViewModel sender)
    {
        var imageIndex = IndexOf(sender);
        // Before sender is removed, LastSelectedImage moves to the image at the next multiselect
        // index, if that index lies within the collection.
        var newLastSelectedImageIndex = _multiselectedImages.GetNextIndexInMultiselect(imageIndex);

        if (newLastSelectedImageIndex >= 0 && newLastSelectedImageIndex < Count)
        {
            LastSelectedImage = this[newLastSelectedImageIndex];
        }

        _multiselectedImages.Remove(sender, imageIndex);
    }

    void IGalleryImageViewModelBehavior<GalleryImageViewModel>.ImageMultiSelectedRange(GalleryImageViewModel sender)
    {
        // A current image is required: without one, IndexOf(null) returns -1 and MultiselectRange
        // throws ArgumentOutOfRangeException.
        var currentIndex = IndexOf(CurrentSelectedImage);
        var lastSelectedIndex = IndexOf(sender);
        MultiselectRange(currentIndex, lastSelectedIndex);
    }

    /// <summary>
    /// A right-click outside the selection makes that image current and resets the selection; a
    /// right-click inside it leaves the selection as it is.
    /// </summary>
    void IGalleryImageViewModelBehavior<GalleryImageViewModel>.ImageMultiSelectedRightButton(GalleryImageViewModel sender)
    {
        if (!_multiselectedImages.Contains(sender))
        {
            SetCurrentItem(sender);
        }
    }

    /// <summary>
    /// Moves only the super-selected flag and the current image; the members of the multiselect set
    /// stay as they are.
    /// </summary>
    private void SuperSelectByImageIndex(in int imageIndex)
    {
        if ((imageIndex >= 0) && (imageIndex < Count))
        {
            var image = this[imageIndex];
            image?.SetSuperSelected(true);
            CurrentSelectedImage?.SetSuperSelected(false);
            SetCurrentSelectedImage(image);
        }
    }

    /// <summary>
    /// The current and last-selected images are set before CurrentImageChanged fires, so handlers
    /// see both updated.
    /// </summary>
    private void SetCurrentSelectedImage(GalleryImageViewModel image)
    {
        LastSelectedImage = image;
        CurrentSelectedImage = image;
        CurrentImageChanged?.Invoke(CurrentSelectedImage);
    }
}
