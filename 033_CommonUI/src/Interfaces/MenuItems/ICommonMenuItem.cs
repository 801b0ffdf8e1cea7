using System.Collections.ObjectModel;

namespace Common.UI.Interfaces.MenuItems
{
    public interface ICommonMenuItem
    {
        string Name { get; }

        object ItemData { get; }

        bool IsChecked { get; set; }

        ObservableCollection<ICommonMenuItem> Children { get; set; }

        void Uncheck();

        void RaiseCanExecuteChanged();
    }
}
