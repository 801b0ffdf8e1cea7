using System.Windows.Controls;

namespace Common.HorizonControl.Views
{
    /// <summary>
    /// The horizon screen; its view model is the one the view models locator pairs with it.
    /// </summary>
    public partial class HorizonView : UserControl
    {
        public HorizonView()
        {
            InitializeComponent();
        }
    }
}
