using System.Windows.Controls;

namespace TalleLin.UI.Views.RightPanel.Library;

/// <summary>
/// Interaction logic for ExifInfo.xaml
/// </summary>
public partial class ExifInfo : UserControl
{
    public ExifInfo()
    {
        // Code-behind only; the metadata layout comes from the XAML.
        InitializeComponent();
    }
}
