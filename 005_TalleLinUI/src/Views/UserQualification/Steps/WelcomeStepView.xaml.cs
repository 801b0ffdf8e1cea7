using System.Windows.Controls;

namespace TalleLin.UI.Views.UserQualification.Steps;

/// <summary>
/// Welcome Step View
/// </summary>
public partial class WelcomeStepView : UserControl
{
    /// <summary>
    /// Only loads the markup; content and behaviour come from XAML and the bound view model.
    /// </summary>
    public WelcomeStepView()
    {
        InitializeComponent();
    }
}
