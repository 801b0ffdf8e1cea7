/*
 * Lays items along a strip at their HorizontalStripeBounds. On selection, it animates the
 * horizontal offset so the selected item sits centred, unless a key is down or the enclosing
 * InertedScrollViewer reports IsRunning.
 */
using System.Windows;
using Common.MVVM.Helper;
using Common.UI.Controls.ScrollViewers;

namespace FenteNo.DAM.Gallery.VirtualCanvas
{
    public class VirtualCanvasHorizontalStripe : VirtualCanvasBase
    {
        private InertedScrollViewer _scrollViewer;

        public override void ScrollIntoView(object item)
        {
            if (item is IVirtualChild selected)
            {
                var rect = GetChildBounds(selected);

                var middle = ViewportWidth / 2;
                // Offset that centres the item: viewport 1000, left 2000 and width 200 give 2000 -
                // 500 + 100 = 1600. Offsets past extent minus half the viewport are skipped unless
                // the extent is 0.
                var listOwnerOffset = rect.Left - middle + rect.Width/2;

                if (listOwnerOffset < ExtentWidth - middle || ExtentWidth == 0)
                {
                    if (listOwnerOffset < 0)
                        listOwnerOffset = 0;

                    if (_keyPressed) return;

                    if (_scrollViewer == null)
                    {
                        _scrollViewer = this.FindParent<InertedScrollViewer>();
                    }

                    if (_scrollViewer != null && !_scrollViewer.IsRunning)
                    {
                        SetHorizontalOffsetWithAnimation(listOwnerOffset);
                    }
                }
            }
        }

        protected override Rect GetChildBounds(IVirtualChild child)
        {
            if (child == null)
            {
                return new Rect();
            }

            return child.HorizontalStripeBounds;
        }
    }
}
