using System.Windows.Controls;

namespace TalleLin.UI.Views.UserQualification.Steps;

/// <summary>
/// Photo volume step View
/// </summary>
public partial class PhotoVolumeStepView : UserControl
{
    /// <summary>
    /// Only loads the markup; content and behaviour come from XAML and the bound view model.
    /// </summary>
    public PhotoVolumeStepView()
    {
        InitializeComponent();
    }
}
