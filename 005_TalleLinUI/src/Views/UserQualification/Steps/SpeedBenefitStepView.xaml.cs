using System.Windows.Controls;

namespace TalleLin.UI.Views.UserQualification.Steps;

/// <summary>
/// Speed Benefit Step View
/// </summary>
public partial class SpeedBenefitStepView : UserControl
{
    /// <summary>
    /// Only loads the markup; content and behaviour come from XAML and the bound view model.
    /// </summary>
    public SpeedBenefitStepView()
    {
        InitializeComponent();
    }
}
