/*
 * Base factory for the header's filter menu entries: leaf FilterMenuItem objects tied to one
 * filter type, group items whose children are such leaves, and a separator. Icons are application
 * resources fetched by key through IImageResourcesProvider. Subclasses decide which entries
 * appear, how the All Photos entry is made, and how each filter type is worded through GetCaption.
 * The captioned helpers here call GetCaption, so a subclass's wording reaches each item they
 * build.
 */
using System.Collections.Generic;
using System.Windows;
using Common.UI.Interfaces.MenuItems;
using Common.UI.DataModels;
using FenteNo.DAM.Infrastructure.Enums;
using Prism.Commands;
using Common.Localizer.Helpers;
using Unity;

namespace FenteNo.DAM.Gallery.MenuItems.GalleryHeader.Filtering
{
    public abstract class FilterMenuItemsCreator
    {
        /// <summary>
        /// Resource keys passed to IImageResourcesProvider; each must exist in the application
        /// resources as a FrameworkElement, or the lookup throws.
        /// </summary>
        public const string StarImageKey = "StarFilteringImage";
        public const string Stars5ImageKey = "Stars5FilteringImage";
        public const string Stars4ImageKey = "Stars4FilteringImage";
        public const string Stars3ImageKey = "Stars3FilteringImage";
        public const string Stars2ImageKey = "Stars2FilteringImage";
        public const string Stars1ImageKey = "Stars1FilteringImage";
        public const string Stars0ImageKey = "Stars0FilteringImage";
        public const string AllPhotosImageKey = "AllPhotosFilteringImage";
        public const string HeartImageKey = "HeartFilteringImage";
        public const string RejectedImageKey = "RejectedFilteringImage";
        public const string UnmarkedImageKey = "UnmarkedFilteringImage";
        public const string EditedImageKey = "EditedFilteringImage";
        public const string ColorImageKey = "ColorFilteringImage";
        public const string RedImageKey = "RedColorFilteringImage";
        public const string YellowImageKey = "YellowColorFilteringImage";
        public const string GreenImageKey = "GreenColorFilteringImage";
        public const string BlueImageKey = "BlueColorFilteringImage";
        public const string PurpleImageKey = "PurpleColorFilteringImage";
        public const string UnlabeledImageKey = "UnlabeledColorFilteringImage";

        private readonly IImageResourcesProvider _resourcesProvider;
        /// <summary>
        /// One separator object, which subclasses place at several positions in the same list.
        /// </summary>
        protected readonly ICommonMenuItem MenuItemsSeparator;

        [InjectionConstructor]
        protected FilterMenuItemsCreator(IImageResourcesProvider resourcesProvider)
        {
            _resourcesProvider = resourcesProvider;
            MenuItemsSeparator = new MenuSeparator();
        }

        public abstract string GetCaption(FilterTypeEnum filterType);
        public abstract FilterMenuItem GetAllPhotosMenuItem(DelegateCommandBase command);
        public abstract IEnumerable<ICommonMenuItem> GetItems(DelegateCommandBase command);
        
        /// <summary>
        /// Expression-bodied, so the label is translated again on each access and follows the
        /// language current when a menu is built.
        /// </summary>
        private static string ColorLabelText => "Color Label".Translate();
        private static string EditedText => "Edited".Translate();
        private static string RatingText => "Rating".Translate();
        

        /// <summary>
        /// Group item whose children are the rating filters, from five stars down to Unrated. They
        /// use the CreateItem overload that takes an image key but no caption, so only an icon is
        /// passed to each.
        /// </summary>
        protected ICommonMenuItem CreateRatingMenuItem(DelegateCommandBase command)
        {
            var caption = RatingText;
            var imageSource = _resourcesProvider.GetResourceByKey(StarImageKey);
            var ratingMenuItem = new SelectableMenuItem(caption, imageSource)
            {
                Children = new()
                {
                    CreateItem(FilterTypeEnum.Stars5, Stars5ImageKey, command),
                    CreateItem(FilterTypeEnum.Stars4, Stars4ImageKey, command),
                    CreateItem(FilterTypeEnum.Stars3, Stars3ImageKey, command),
                    CreateItem(FilterTypeEnum.Stars2, Stars2ImageKey, command),
                    CreateItem(FilterTypeEnum.Stars1, Stars1ImageKey, command),
                    CreateItem(FilterTypeEnum.Unrated, Stars0ImageKey, command)
                }
            };
            return ratingMenuItem;
        }
        /// <summary>
        /// Group item for color labels; unlike the rating group, each child gets both a GetCaption
        /// caption and an icon.
        /// </summary>
        protected ICommonMenuItem CreateColorMenuItem(DelegateCommandBase command)
        {
            var caption = ColorLabelText;
            var imageSource = _resourcesProvider.GetResourceByKey(ColorImageKey);
            var ratingMenuItem = new SelectableMenuItem(caption, imageSource)
            {
                Children = new()
                {
                    CreateItemWithCaption(FilterTypeEnum.Red, RedImageKey, command),
                    CreateItemWithCaption(FilterTypeEnum.Yellow, YellowImageKey, command),
                    CreateItemWithCaption(FilterTypeEnum.Green, GreenImageKey, command),
                    CreateItemWithCaption(FilterTypeEnum.Blue, BlueImageKey, command),
                    CreateItemWithCaption(FilterTypeEnum.Purple, PurpleImageKey, command),
                    CreateItemWithCaption(FilterTypeEnum.UnColored, UnlabeledImageKey, command)
                }
            };
            return ratingMenuItem;
        }
        /// <summary>
        /// Group for the edited state; its two children carry captions but no icon.
        /// </summary>
        protected ICommonMenuItem CreateEditedMenuItem(DelegateCommandBase command)
        {
            var caption = EditedText;
            var imageSource = _resourcesProvider.GetResourceByKey(EditedImageKey);
            var editedMenuItem = new SelectableMenuItem(caption, imageSource)
            {
                Children = new()
                {
                    CreateItem(FilterTypeEnum.Edited, command),
                    CreateItem(FilterTypeEnum.Unedited, command)
                }
            };

            return editedMenuItem;
        }
        
        /// <summary>
        /// Flagged, Rejected and Unmarked are standalone leaves rather than groups, each with a
        /// caption and an icon.
        /// </summary>
        protected FilterMenuItem CreateFlaggedMenuItem(DelegateCommandBase command)
        {
            return CreateItemWithCaption(FilterTypeEnum.Flagged, HeartImageKey, command);
        }
        
        protected FilterMenuItem CreateRejectedMenuItem(DelegateCommandBase command)
        {
            return CreateItemWithCaption(FilterTypeEnum.Rejected, RejectedImageKey, command);
        }
        
        protected FilterMenuItem CreateUnmarkedMenuItem(DelegateCommandBase command)
        {
            return CreateItemWithCaption(FilterTypeEnum.Unmarked, UnmarkedImageKey, command);
        }

        protected FilterMenuItem CreateItemWithCaption(FilterTypeEnum filterType, string imageKey, DelegateCommandBase command)
        {
            // The caption comes from the subclass, so one filter type can read differently, for
            // example Stars4 as "4 Stars" or "4 Stars or More".
            string caption = GetCaption(filterType);
            // Each call fetches the resource again through the provider.
            FrameworkElement imageSource = _resourcesProvider.GetResourceByKey(imageKey);
            return new FilterMenuItem(filterType, caption, command, imageSource);
        }

        protected FilterMenuItem CreateItem(FilterTypeEnum filterType, DelegateCommandBase command)
        {
            string caption = GetCaption(filterType);
            // A null image gives an item with a caption only.
            return new FilterMenuItem(filterType, caption, command, null);
        }

        protected FilterMenuItem CreateItem(FilterTypeEnum filterType, string imageKey, DelegateCommandBase command)
        {
            // No GetCaption call here; the header text still gets a caption through GetCaption
            // when such an item is selected.
            FrameworkElement imageSource = _resourcesProvider.GetResourceByKey(imageKey);
            return new FilterMenuItem(filterType, command, imageSource);
        }
    }
}
