using System;
using System.Collections.Generic;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.Comparators
{
    /// <summary>
    /// Orders categories by their overlay type, in the order the type is declared (membership,
    /// purchased, the user's own, free), then by name.
    /// </summary>
    public class OverlayCategoryComparer : IComparer<BaseOverlayCategoryViewModel>
    {
        public int Compare(BaseOverlayCategoryViewModel x, BaseOverlayCategoryViewModel y)
        {
            if (ReferenceEquals(x, y))
            {
                return 0;
            }

            if (x is null)
            {
                return -1;
            }

            if (y is null)
            {
                return 1;
            }

            int result = x.CategoryModel.OverlayType.CompareTo(y.CategoryModel.OverlayType);
            return result != 0
                ? result
                : string.Compare(x.CategoryModel.LocalizedName, y.CategoryModel.LocalizedName, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
