using System.Windows.Controls;

namespace TalleLin.UI.Views.RightPanel.Masking
{
    /// <summary>
    /// Interaction logic for MaskingView.xaml
    /// </summary>
    public partial class MaskingView : UserControl
    {
        public MaskingView()
        {
            // Code-behind only; the masking panel is defined in the XAML.
            InitializeComponent();
        }
    }
}
