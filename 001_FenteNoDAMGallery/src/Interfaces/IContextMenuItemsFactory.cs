using System.Collections.Generic;
using Common.UI.Interfaces.MenuItems;

namespace FenteNo.DAM.Gallery.Interfaces;

public interface IContextMenuItemsFactory
{
    /// <summary>
    /// The context menu of the selected image; empty when no image or node is current.
    /// </summary>
    List<ICommonMenuItem> GetContextMenuItems();
}
