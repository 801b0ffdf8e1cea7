namespace FenteNo.UI.Views.Dialogs;

using System.Windows;

/// <summary>
/// Interaction logic for FileSaveDialog.xaml.
/// </summary>
public partial class FileSaveDialogView : Window
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FileSaveDialogView"/> class.
    /// </summary>
    public FileSaveDialogView()
    {
        // Bindings and layout come entirely from the XAML.
        this.InitializeComponent();
    }
}
