using System.Windows.Controls;

namespace Common.Crop.Views
{
    /// <summary>
    /// The crop screen; its view model is the one the view models locator pairs with it.
    /// </summary>
    public partial class CropImageView : UserControl
    {
        public CropImageView()
        {
            InitializeComponent();
        }
    }
}
