using System;
using System.Collections.Generic;
using Prism.Commands;

namespace Common.UI.DataModels
{
    /// <summary>
    /// A menu entry standing for a value of type T: choosing it, and the pointer entering or
    /// leaving it, run the actions with the entry itself.
    /// </summary>
    public class SelectableMenuItem<T> : SelectableMenuItem
    {
        public SelectableMenuItem(T itemData, string name, Action<SelectableMenuItem<T>> select,
            Action<SelectableMenuItem<T>> mouseEnter, Action<SelectableMenuItem<T>> mouseLeave)
            : base(itemData, name, (System.Windows.Input.ICommand)null)
        {
            ItemData = itemData;
            Command = new DelegateCommand(() => select(this));
            MouseEnterCommand = new DelegateCommand(() => mouseEnter(this));
            MouseLeaveCommand = new DelegateCommand(() => mouseLeave(this));
        }

        public new T ItemData { get; }

        /// <summary>
        /// Checked when the given value is the one this entry stands for.
        /// </summary>
        public void UpdateIsChecked(T selected)
        {
            IsChecked = EqualityComparer<T>.Default.Equals(ItemData, selected);
        }
    }
}
