/*
 * Private helpers that compute a scroll offset and clamp it to at most extent minus viewport and
 * at least 0, whether the item is centred, aligned at the top or aligned at the bottom.
 */
#region FenteNo.DAM.Gallery.Extensions

namespace FenteNo.DAM.Gallery.Extensions;

using System;

public static class ListBoxScrollToItemExtension
{
    #region Private Methods

    #region Static Methods

    /// <summary>
    /// Example: center 500, viewport 200 and extent 1000 give 500 - 100 = 400, which lies in range
    /// and is returned as is.
    /// </summary>
    private static double CenteringOffset(double center, double viewport, double extent) =>
        Math.Min(extent - viewport, Math.Max(0, center - viewport / 2.0));

    private static double FitInOffsetTop(double top, double viewport, double extent) =>
        Math.Min(extent - viewport, Math.Max(0, top));

    private static double FitInOffsetBottom(double bottom, double viewport, double extent) =>
        Math.Min(extent - viewport, Math.Max(0, bottom - viewport));

    #endregion Static Methods

    #endregion //Private Methods
}

#endregion FenteNo.DAM.Gallery.Extensions
