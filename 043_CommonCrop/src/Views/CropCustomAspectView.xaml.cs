using System.Windows;

namespace Common.Crop.Views
{
    /// <summary>
    /// The dialog in which the user enters a custom crop ratio; OK confirms it.
    /// </summary>
    public partial class CropCustomAspectView : Window
    {
        public CropCustomAspectView()
        {
            InitializeComponent();
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
