using System.Windows.Controls;

namespace TalleLin.UI.Views.UserQualification.Steps;

/// <summary>
/// Plugin Usage Step View
/// </summary>
public partial class PluginUsageStepView : UserControl
{
    /// <summary>
    /// Only loads the markup; content and behaviour come from XAML and the bound view model.
    /// </summary>
    public PluginUsageStepView()
    {
        InitializeComponent();
    }
}
