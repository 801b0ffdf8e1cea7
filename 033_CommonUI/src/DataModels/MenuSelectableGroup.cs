using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;

namespace Common.UI.DataModels
{
    /// <summary>
    /// Menu items of which one is selected, one item a value. Clicking an item that is not the
    /// selected one selects it and raises SelectionChanged; setting SelectedItem from code moves
    /// the selection without raising it.
    /// </summary>
    public class MenuSelectableGroup<T> : IEnumerable<ICommonMenuItem>
    {
        private readonly List<SelectableMenuItem> _items;
        private T _selectedItem;

        public MenuSelectableGroup(IEnumerable<T> values, Func<T, string> getName)
        {
            var command = new DelegateCommand<ICommonMenuItem>(OnItemClicked);
            _items = values.Select(value => new SelectableMenuItem(value, getName(value), command)).ToList();
        }

        public event Action<T> SelectionChanged;

        public T SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                UpdateIsChecked();
            }
        }

        /// <summary>
        /// Checks the item of the selected value and unchecks the others.
        /// </summary>
        public void UpdateIsChecked()
        {
            foreach (SelectableMenuItem item in _items)
            {
                item.IsChecked = Equals(item.ItemData, _selectedItem);
            }
        }

        public IEnumerator<ICommonMenuItem> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private void OnItemClicked(ICommonMenuItem item)
        {
            if (item?.ItemData is not T value)
            {
                return;
            }

            if (Equals(value, _selectedItem))
            {
                // A click on the selected item keeps it checked.
                UpdateIsChecked();
                return;
            }

            SelectedItem = value;
            SelectionChanged?.Invoke(value);
        }
    }
}
