// Stand-in for the embedded browser's window: it loads no page and shows the address of the
// page that would be there.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Common.WebBrowser.ViewModels;

namespace Common.WebBrowser.Views
{
    /// <summary>
    /// Stand-in for the embedded browser's window: it loads no page, so nothing reaches the
    /// network from it, and shows the address of the page that would be there. Title and size
    /// follow its WebViewModel, and the view model's close request closes it.
    /// </summary>
    public class WebWindow : Window
    {
        public WebWindow()
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;

            var address = new TextBlock { Margin = new Thickness(24), TextWrapping = TextWrapping.Wrap };
            address.SetBinding(TextBlock.TextProperty, new Binding(nameof(WebViewModel.BrowserUri)));
            Content = address;

            SetBinding(TitleProperty, new Binding(nameof(WebViewModel.Title)));
            SetBinding(WidthProperty, new Binding(nameof(WebViewModel.Width)));
            SetBinding(HeightProperty, new Binding(nameof(WebViewModel.Height)));
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is WebViewModel oldViewModel)
            {
                oldViewModel.CloseRequested -= Close;
            }

            if (e.NewValue is WebViewModel viewModel)
            {
                viewModel.CloseRequested += Close;
            }
        }
    }
}
