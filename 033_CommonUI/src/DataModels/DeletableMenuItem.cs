using System;
using Common.UI.Interfaces.MenuItems;

namespace Common.UI.DataModels
{
    /// <summary>
    /// A menu entry for a file the user added, which the user may delete from the menu.
    /// </summary>
    public class DeletableMenuItem : SelectableMenuItem
    {
        public DeletableMenuItem(object itemData, string name, Action<ICommonMenuItem> command, Action<ICommonMenuItem> previewCommand)
            : base(itemData, name, command, previewCommand)
        {
            CanDelete = true;
        }
    }
}
