using System.Collections;
using System.Collections.Generic;
using Common.MVVM;
using Common.UI.Interfaces.MenuItems;

namespace Common.UI.DataModels.Abstract
{
    /// <summary>
    /// Base of a menu whose items its subclass builds into Items; the menu lists them in that order.
    /// </summary>
    public abstract class MenuItemsCollection : ObservableItem, IReadOnlyCollection<ICommonMenuItem>
    {
        protected List<ICommonMenuItem> Items { get; } = new();

        /// <summary>
        /// One separator, shown wherever a subclass puts it between groups.
        /// </summary>
        protected ICommonMenuItem MenuItemsSeparator { get; } = new MenuSeparator();

        public int Count => Items.Count;

        public IEnumerator<ICommonMenuItem> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
