using System.Windows.Controls;

namespace TalleLin.UI.Views.UserQualification;

/// <summary>
/// The questionnaire's screen: the current step's view, with Back and Next.
/// </summary>
public partial class UserQualificationView : UserControl
{
    public UserQualificationView()
    {
        InitializeComponent();
    }
}
