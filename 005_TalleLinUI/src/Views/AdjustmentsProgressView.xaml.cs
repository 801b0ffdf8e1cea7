using System.Windows.Controls;

namespace TalleLin.UI.Views
{
    /// <summary>
    /// Interaction logic for AdjustmentsProgressView.xaml
    /// </summary>
    public partial class AdjustmentsProgressView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; the bindings are in the markup.
        /// </summary>
        public AdjustmentsProgressView()
        {
            InitializeComponent();
        }
    }
}
