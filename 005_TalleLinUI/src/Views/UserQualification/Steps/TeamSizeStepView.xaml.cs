using System.Windows.Controls;

namespace TalleLin.UI.Views.UserQualification.Steps;

/// <summary>
/// Team size step View
/// </summary>
public partial class TeamSizeStepView : UserControl
{
    /// <summary>
    /// Only loads the markup; content and behaviour come from XAML and the bound view model.
    /// </summary>
    public TeamSizeStepView()
    {
        InitializeComponent();
    }
}
