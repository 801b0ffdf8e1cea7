/*
 * Selectable menu item that also records which filter it stands for; the filter value is passed to
 * the base class as well.
 */
using System.Windows;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Extensions;
using Common.UI.DataModels;
using FenteNo.DAM.Infrastructure.Enums;
using Prism.Commands;

namespace FenteNo.DAM.Gallery.MenuItems.GalleryHeader
{
  public class FilterMenuItem : SelectableMenuItem
  {
    public FilterTypeEnum FilterType { get; }

    public FilterMenuItem(FilterTypeEnum filterType, string name, DelegateCommandBase command, FrameworkElement image = null) : base(filterType, name, command, image)
    {
      FilterType = filterType;
    }
    /// <summary>
    /// Overload with no caption: it passes an empty name and requires an image.
    /// </summary>
    public FilterMenuItem(FilterTypeEnum filterType, DelegateCommandBase command, FrameworkElement image) : this(filterType, "", command, image)
    {
    }
  }
}
