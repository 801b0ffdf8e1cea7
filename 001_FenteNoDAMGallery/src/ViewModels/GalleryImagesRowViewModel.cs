/*
 * Represents one laid-out row of gallery thumbnails with a fixed height and vertical offset. Its
 * lookup methods find images by horizontal position, which assumes Images is ordered by
 * HorizontalOffset. Visibility changes are passed on to every image. Entering view is delayed by a
 * one-shot 500 ms timer, so images in a row that leaves view sooner are never told they came into
 * view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.MVVM;
using Common.Web.Helpers;


namespace FenteNo.DAM.Gallery.ViewModels;

public class GalleryImagesRowViewModel : ObservableItem
{
    private const int BroughtIntoViewDelayMilliseconds = 500;

    private bool _isVisible;
    /// <summary>
    /// Created on the first BroughtIntoView call and reused after that.
    /// </summary>
    private System.Timers.Timer _broughtIntoViewTimer;

    #region Properties

    public ObservableCollection<GalleryImageViewModel> Images { get; }

    public double Height { get; }

    public double VerticalOffset { get; }

    #endregion

    #region Constructor

    public GalleryImagesRowViewModel(double height, double verticalOffset, IEnumerable<GalleryImageViewModel> images)
    {
        _isVisible = false;
        Height = height;
        VerticalOffset = verticalOffset;
        Images = new ObservableCollection<GalleryImageViewModel>(images);
    }

    #endregion

    #region Functions

    public GalleryImageViewModel GetImageAtOffset(double horizontalOffset)
    {
        // Returns the last image whose left edge is at or before the offset. With left edges 0,
        // 100 and 200, an offset of 150 gives the second image. An offset of -10 matches nothing,
        // so it falls back to the last image, and on an empty row Last() throws.
        return Images.LastOrDefault(image => image.HorizontalOffset <= horizontalOffset) ?? Images.Last();
    }

    public GalleryImageViewModel GetFirstImageAfterOffset(double horizontalOffset)
    {
        // Returns null when no image starts strictly to the right of the offset.
        return Images.FirstOrDefault(image => image.HorizontalOffset > horizontalOffset);
    }

    public GalleryImageViewModel GetLastImageBeforeOffset(double horizontalOffset)
    {
        // Only images fully left of the offset match. An image at 100 with width 80 ends at 180,
        // so it matches for an offset of 180 but not for 179.
        return Images.LastOrDefault(image => image.HorizontalOffset + image.PreviewWidth <= horizontalOffset);
    }

    private System.Timers.Timer CreateBringIntoViewTimer()
    {
        var bringIntoViewTimer = new System.Timers.Timer()
        {
            Interval = BroughtIntoViewDelayMilliseconds,
            Enabled = false,
            AutoReset = false
        };
        bringIntoViewTimer.Elapsed += OnBringIntoViewTimerElapsed;

        return bringIntoViewTimer;
    }

    /// <summary>
    /// A System.Timers.Timer without a SynchronizingObject raises Elapsed on a thread-pool thread,
    /// not the UI thread.
    /// </summary>
    private void OnBringIntoViewTimerElapsed(object sender, System.Timers.ElapsedEventArgs elapsedEventArgs)
    {
        foreach (var image in Images)
        {
            image.BroughtIntoView();
        }
    }

    public void BroughtIntoView(bool isForceUpdate = false)
    {
        // A forced update starts the timer even when the row is already marked visible.
        if (!_isVisible || isForceUpdate)
        {
            if (_broughtIntoViewTimer == null)
            {
                _broughtIntoViewTimer = CreateBringIntoViewTimer();
            }

            _broughtIntoViewTimer.Start();
            _isVisible = true;
        }
    }

    public void BroughtOutOfView()
    {
        if (_isVisible)
        {
            // Stopping the pending timer means a row scrolled away within the delay never notifies
            // its images that they came into view.
            _broughtIntoViewTimer.Stop();
            foreach (var image in Images)
            {
                image.BroughtOutOfView();
            }

            _isVisible = false;
        }
    }

    #endregion
}
