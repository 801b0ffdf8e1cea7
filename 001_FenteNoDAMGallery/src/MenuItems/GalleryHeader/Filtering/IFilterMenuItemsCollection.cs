using Common.UI.Interfaces.MenuItems;
using FenteNo.DAM.Infrastructure.Enums;
using System;
using System.Collections.Generic;

namespace FenteNo.DAM.Gallery.MenuItems.GalleryHeader.Filtering;

/// <summary>
/// Represents revolving collection of filter menu items
/// </summary>
public interface IFilterMenuItemsCollection : IReadOnlyCollection<ICommonMenuItem>
{
    /// <summary>
    /// Checks the menu item that contains the type
    /// </summary>
    /// <param name="filterType">The specified filter type</param>
    void CheckFilter(FilterTypeEnum filterType);

    /// <summary>
    /// Is called when SelectedFilter has been changed
    /// </summary>
    event Action<FilterTypeEnum> FilterSettingsChanged;
}
