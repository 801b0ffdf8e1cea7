/*
 * User-added overlay that supplies its own context menu. The menu holds a Show in Explorer item, a
 * separator and a Remove item, and both actions are delegated to the overlay model.
 */
using Common.Localizer.Helpers;
using Common.UI.Colors;
using Common.UI.DataModels;
using Common.UI.DataModels.Abstract;
using Common.UI.Interfaces.MenuItems;
using TalleLin.Core.Overlays.Models;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.UserOverlays
{
    internal class UserOverlayViewModel : BaseOverlayViewModel
    {
        /// <summary>
        /// Pack URI of the image resource shown beside the Remove item.
        /// </summary>
        private const string RemoveIconPath = "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/remove_icon@2x.png";

        public UserOverlayViewModel(IOverlayModel overlayModel) : base(overlayModel)
        {
        }

        public override IReadOnlyCollection<ICommonMenuItem> GetContextMenu()
        {
            // A new array and new items are built on each call, so every menu opening gets fresh
            // instances.
            var items = new ICommonMenuItem[]
            {
                new SelectableMenuItem("Show in Explorer".Translate(),x => OverlayModel.ShowInExplorer()),
                new MenuSeparator(),
                CreateRemoveItem(),
            };
            return items;
        }

        private SelectableMenuItem CreateRemoveItem()
        {
            var removeIcon = new BitmapImage(new Uri(RemoveIconPath));
            // Freezing makes the bitmap unmodifiable, so it can be used across threads without
            // change tracking.
            removeIcon.Freeze();
            var item = new SelectableMenuItem("Remove".Translate(), x => OverlayModel.DeleteWithDialog())
            {
                Image = removeIcon,
                ImageWidth = 12,
                ImageHeight = 14,
                ForegroundColor = ColorsConverter.FromHex("#DF7F64"),
            };
            return item;
        }
    }
}
