/*
 * Page code-behind; the constructor loads the XAML and nothing more.
 */
using System.Windows.Controls;

namespace TalleLin.UI.Views.RightPanel.Overlays;

public partial class OverlaysTabPage : Page
{
    public OverlaysTabPage()
    {
        InitializeComponent();
    }
}
