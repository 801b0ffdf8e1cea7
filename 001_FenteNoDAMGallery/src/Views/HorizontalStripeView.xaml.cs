using System.Windows.Controls;

namespace FenteNo.DAM.Gallery.Views
{
    /// <summary>
    /// Interaction logic for HorizontalStripeView.xaml
    /// </summary>
    public partial class HorizontalStripeView : UserControl
    {
        public HorizontalStripeView()
        {
            InitializeComponent();
        }
    }
}
