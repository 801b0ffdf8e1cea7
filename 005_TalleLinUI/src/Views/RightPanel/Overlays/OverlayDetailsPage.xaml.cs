/*
 * Code-behind for a page that only initialises its markup.
 */
using System.Windows.Controls;

namespace TalleLin.UI.Views.RightPanel.Overlays;

public partial class OverlayDetailsPage : Page
{
    public OverlayDetailsPage()
    {
        InitializeComponent();
    }
}
