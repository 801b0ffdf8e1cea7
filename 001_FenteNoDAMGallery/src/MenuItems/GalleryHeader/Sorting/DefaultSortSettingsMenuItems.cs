/*
 * Sort menu offering every SortTypeEnum value except Undefined and Distance; the base class turns
 * the returned sequence into the selectable sort-type group.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Common;
using Common.UI.DataModels;
using Common.UI.DataModels.Abstract;
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Gallery.MenuItems.GalleryHeader.Sorting
{
  public class DefaultSortSettingsMenuItems : SortSettingsMenuItems
  {
    protected override IEnumerable<SortTypeEnum> GetSortTypes()
    {
      return EnumHelper<SortTypeEnum>.GetValues().Where(type => type != SortTypeEnum.Undefined && type != SortTypeEnum.Distance);
    }
  }
}
