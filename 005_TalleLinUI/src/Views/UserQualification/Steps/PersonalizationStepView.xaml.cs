/*
 * Loads this step's XAML layout in the constructor and holds no further logic.
 */
using System.Windows.Controls;

namespace TalleLin.UI.Views.UserQualification.Steps;

/// <summary>
/// Personalization Step View
/// </summary>
public partial class PersonalizationStepView : UserControl
{
    public PersonalizationStepView()
    {
        InitializeComponent();
    }
}
