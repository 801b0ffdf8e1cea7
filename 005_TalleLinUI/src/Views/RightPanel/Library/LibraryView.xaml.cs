using System.Windows;
using System.Windows.Controls;
using FenteNo.DAM.Library.ViewModels;

namespace TalleLin.UI.Views.RightPanel.Library;

/// <summary>
/// The library panel: the catalog's tree of shortcuts and folders (LibraryViewModel), its search
/// and add-folder buttons.
/// </summary>
public partial class LibraryView : UserControl
{
    public LibraryView()
    {
        InitializeComponent();
    }

    private void OnTreeLoaded(object sender, RoutedEventArgs e)
    {
        (DataContext as LibraryViewModelBase)?.LoadedCommand.Execute();
    }

    /// <summary>
    /// A node the user picks becomes the library's selected node; a node the catalog selected
    /// itself (its model already selected) is only shown.
    /// </summary>
    private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        if (DataContext is LibraryViewModelBase library && e.NewValue is NodeViewModel node && !node.Model.IsSelected)
        {
            library.SelectedNodeViewModel = node;
            library.SelectCurrentNodeCommand.Execute();
        }
    }
}
