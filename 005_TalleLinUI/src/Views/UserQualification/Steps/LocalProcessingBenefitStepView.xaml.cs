using System.Windows.Controls;

namespace TalleLin.UI.Views.UserQualification.Steps;

/// <summary>
/// Local Processing Benefit Step View
/// </summary>
public partial class LocalProcessingBenefitStepView : UserControl
{
    /// <summary>
    /// Only loads the markup; the step's content and behaviour come from its XAML and bound view
    /// model.
    /// </summary>
    public LocalProcessingBenefitStepView()
    {
        InitializeComponent();
    }
}
