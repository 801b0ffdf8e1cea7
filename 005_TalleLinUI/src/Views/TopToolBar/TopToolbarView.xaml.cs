using System.Windows.Controls;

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
}
