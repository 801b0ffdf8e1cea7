using System.Windows.Controls;

namespace TalleLin.UI.Views.Onboarding
{
    /// <summary>
    /// Interaction logic for StartOnboardingView.xaml
    /// </summary>
    public partial class StartOnboardingView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; nothing is set up in code.
        /// </summary>
        public StartOnboardingView()
        {
            InitializeComponent();
        }
    }
}
