using System.Windows.Controls;

namespace TalleLin.UI.Views.RightPanel.Templates;

/// <summary>
/// PresetsTabPage.
/// </summary>
public partial class PresetsTabPage : Page
{
    public PresetsTabPage()
    {
        InitializeComponent();
    }
}
