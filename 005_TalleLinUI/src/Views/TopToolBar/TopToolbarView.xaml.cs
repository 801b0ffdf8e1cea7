using System.Windows;
using System.Windows.Controls;
using FenteNo.DAM.TopMenu.ViewModels;

namespace TalleLin.UI.Views.TopToolBar;

/// <summary>
/// Top Toolbar View
/// </summary>
public partial class TopToolbarView : UserControl
{
    /// <summary>
    /// Only loads the markup; toolbar content and commands come from XAML bindings.
    /// </summary>
    public TopToolbarView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Opening a menu of the top menu lets its view model refresh its items' state and headers.
    /// </summary>
    private void OnMenuOpened(object sender, RoutedEventArgs e)
    {
        if (e.OriginalSource is MenuItem { Parent: Menu, DataContext: MenuViewModelBase menu })
        {
            menu.MenuSelectedCommand.Execute();
        }
    }
}
