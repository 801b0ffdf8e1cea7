/*
 * Supplies the multi-select filter menu: All Photos, Flagged, Rejected, Unmarked and an Edited
 * group in separated sections, with star captions worded as exact counts.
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
    public class MultiFilterMenuItemsCreator : FilterMenuItemsCreator
    {
        private FilterMenuItem _allPhotosMenuItem;
        
        public MultiFilterMenuItemsCreator(IImageResourcesProvider resourcesProvider) 
            : base(resourcesProvider)
        {
        }

        public override FilterMenuItem GetAllPhotosMenuItem(DelegateCommandBase command)
        {
            // Created once and cached, so the collection's AllPhotosMenuItem and the entry in
            // GetItems are one object. Later calls return it even if a different command is
            // passed.
            return _allPhotosMenuItem ?? (_allPhotosMenuItem = CreateItemWithCaption(FilterTypeEnum.AllPhotos, AllPhotosImageKey, command));
        }

        public override IEnumerable<ICommonMenuItem> GetItems(DelegateCommandBase command)
        {
            // Leaves here come from CreateItemWithCaption and get a caption and an icon; the
            // Edited entry is a group with two children.
            return new List<ICommonMenuItem>
            {
                GetAllPhotosMenuItem(command),
                MenuItemsSeparator,
                CreateFlaggedMenuItem(command),
                MenuItemsSeparator,
                CreateRejectedMenuItem(command),
                CreateUnmarkedMenuItem(command),
                MenuItemsSeparator,
                CreateEditedMenuItem(command)
            };
        }

        public override string GetCaption(FilterTypeEnum filterType)
        {
            string caption;
            // Stars5 to Stars1 read as exact counts, such as "4 Stars" and "1 Star"; every other
            // type, including Unrated and the colors, uses its translated enum description.
            switch (filterType)
            {
                case FilterTypeEnum.Stars5:
                    caption = "5 Stars".Translate(); 
                    break;
                case FilterTypeEnum.Stars4:
                    caption = "4 Stars".Translate();
                    break;
                case FilterTypeEnum.Stars3:
                    caption = "3 Stars".Translate();
                    break;
                case FilterTypeEnum.Stars2:
                    caption = "2 Stars".Translate();
                    break;
                case FilterTypeEnum.Stars1:
                    caption = "1 Star".Translate();
                    break;
                default: 
                    caption = filterType.GetDescription().Translate();
                    break;
            }
            return caption;
        }
    }
}
