/*
 * Contract for a checkable menu entry that can nest entries of the same contract, carry untyped
 * data and be deleted through a command.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Common.UI.Interfaces.MenuItems
{
    public interface ICommonMenuItem
    {
        string Name { get; }

        object ItemData { get; }

        bool IsChecked { get; set; }

        ObservableCollection<ICommonMenuItem> Children { get; set; }

        ICommand DeleteCommand { get; }

        bool IsShowLock { get; }

        void Uncheck();

        void RaiseCanExecuteChanged();
    }
}
