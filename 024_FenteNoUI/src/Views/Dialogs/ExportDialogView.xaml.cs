using System.Windows.Controls;
using System.Windows.Input;
using Common.UI.Controls.Sliders;

namespace FenteNo.UI.Views.Dialogs;

using System.Windows;

/// <summary>
/// Interaction logic for ExportDialogView.xaml.
/// </summary>
public partial class ExportDialogView : Window
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ExportDialogView"/> class.
    /// </summary>
    public ExportDialogView()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Moving focus to the clicked element lets an editing child, such as a slider box, lose focus
    /// and commit its value.
    /// </summary>
    private void OutChildElementMouseDown(object sender, MouseButtonEventArgs e)
    {
        (sender as UIElement)?.Focus();
    }
}
