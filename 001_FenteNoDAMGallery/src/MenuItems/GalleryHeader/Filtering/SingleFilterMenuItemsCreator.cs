/*
 * Supplies the single-select filter menu, a flat list of captioned entries without icons that
 * includes Video, with star captions worded as minimums.
 */
using System.Collections.Generic;
using Common.UI.Interfaces.MenuItems;
using FenteNo.DAM.Infrastructure.Enums;
using Prism.Commands;
using Unity;
using Common.Infrastructure.Common.Extensions;
using Common.Localizer.Helpers;

namespace FenteNo.DAM.Gallery.MenuItems.GalleryHeader.Filtering
{
    public class SingleFilterMenuItemsCreator : FilterMenuItemsCreator
    {
        private FilterMenuItem _allPhotosMenuItem;
        
        public SingleFilterMenuItemsCreator(IImageResourcesProvider resourcesProvider) 
            : base(resourcesProvider)
        {
        }

        public override string GetCaption(FilterTypeEnum filterType)
        {
            string caption;
            // Stars4 to Stars1 read as "N Stars or More" and Stars5 as "5 Stars"; every other type
            // falls back to its translated enum description.
            switch (filterType)
            {
                case FilterTypeEnum.Stars5:
                    caption = "5 Stars".Translate(); 
                    break;
                case FilterTypeEnum.Stars4:
                    caption = "4 Stars or More".Translate();
                    break;
                case FilterTypeEnum.Stars3:
                    caption = "3 Stars or More".Translate();
                    break;
                case FilterTypeEnum.Stars2:
                    caption = "2 Stars or More".Translate();
                    break;
                case FilterTypeEnum.Stars1:
                    caption = "1 Stars or More".Translate();
                    break;
                default: 
                    caption = filterType.GetDescription().Translate();
                    break;
            }
            return caption;
        }

        public override FilterMenuItem GetAllPhotosMenuItem(DelegateCommandBase command)
        {
            // Cached on first call, so the same object is the collection's AllPhotosMenuItem and
            // the first list entry; unlike the multi-select version it has no icon.
            return _allPhotosMenuItem ?? (_allPhotosMenuItem = CreateItem(FilterTypeEnum.AllPhotos, command));
        }

        public override IEnumerable<ICommonMenuItem> GetItems(DelegateCommandBase command)
        {
            // Every entry uses the caption-only CreateItem overload, so none has an icon and none
            // has children; the one separator object repeats between sections.
            return new List<ICommonMenuItem>
            {
                GetAllPhotosMenuItem(command),
                MenuItemsSeparator,
                CreateItem(FilterTypeEnum.Video, command),
                MenuItemsSeparator,
                CreateItem(FilterTypeEnum.Flagged, command),
                MenuItemsSeparator,
                CreateItem(FilterTypeEnum.Rejected, command),
                CreateItem(FilterTypeEnum.Unmarked, command),
                MenuItemsSeparator,
                CreateItem(FilterTypeEnum.Edited, command)
            };
        }
    }
}
