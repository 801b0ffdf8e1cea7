/*
 * Code-behind for the subscription-overdue view that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace FenteNo.UI.Views.Trial
{
    public partial class SubscriptionOverdueView : UserControl
    {
        public SubscriptionOverdueView()
        {
            InitializeComponent();
        }
    }
}
