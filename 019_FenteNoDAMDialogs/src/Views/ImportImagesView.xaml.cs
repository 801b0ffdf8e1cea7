/*
 * Code-behind for the import window; it only loads its XAML content.
 */
using System.Windows;

namespace FenteNo.DAM.Dialogs.Views;

public partial class ImportImagesView : Window
{
    public ImportImagesView()
    {
        InitializeComponent();
    }
}
