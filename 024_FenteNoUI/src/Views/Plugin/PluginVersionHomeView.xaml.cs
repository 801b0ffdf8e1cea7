namespace FenteNo.UI.Views.Plugin;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for PluginVersionHomeView.xaml.
/// </summary>
public partial class PluginVersionHomeView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PluginVersionHomeView"/> class.
    /// </summary>
    public PluginVersionHomeView()
    {
        // The version list is a user control hosted inside another view and has no code-behind
        // logic.
        InitializeComponent();
    }
}
