using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalleLin.UI.Views.RightPanel.Templates
{
    /// <summary>
    /// Interaction logic for TabbedView.xaml
    /// </summary>
    public partial class TabbedView : UserControl
    {
        /// <summary>
        /// Code-behind only; the tabbed layout is defined entirely in the XAML.
        /// </summary>
        public TabbedView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the frame, once, to the view model's loaded command (its Tag), which goes back
        /// through it and follows its navigation.
        /// </summary>
        private void OnFrameLoaded(object sender, RoutedEventArgs e)
        {
            var frame = (Frame)sender;
            frame.Loaded -= OnFrameLoaded;
            (frame.Tag as ICommand)?.Execute(frame);
        }
    }
}
