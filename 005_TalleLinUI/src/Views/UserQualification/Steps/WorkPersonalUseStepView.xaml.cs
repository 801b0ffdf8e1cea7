using System.Windows.Controls;

namespace TalleLin.UI.Views.UserQualification.Steps;

/// <summary>
/// Work Personal Use Step View
/// </summary>
public partial class WorkPersonalUseStepView : UserControl
{
    /// <summary>
    /// Only loads the markup; content and behaviour come from XAML and the bound view model.
    /// </summary>
    public WorkPersonalUseStepView()
    {
        InitializeComponent();
    }
}
