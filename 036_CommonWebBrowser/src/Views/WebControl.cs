// Stand-in for the embedded browser's control: it loads no page and shows the address of the
// page that would be there.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Common.WebBrowser.ViewModels;

namespace Common.WebBrowser.Views
{
    /// <summary>
    /// Stand-in for the embedded browser's control: like WebWindow, it loads no page and shows
    /// the address of the page that would be there; its WebViewModel's close request is passed on
    /// as CloseRequested.
    /// </summary>
    public class WebControl : UserControl
    {
        public WebControl()
        {
            var address = new TextBlock { Margin = new Thickness(24), TextWrapping = TextWrapping.Wrap };
            address.SetBinding(TextBlock.TextProperty, new Binding(nameof(WebViewModel.BrowserUri)));
            Content = address;
            DataContextChanged += OnDataContextChanged;
        }

        public event EventHandler CloseRequested;

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is WebViewModel oldViewModel)
            {
                oldViewModel.CloseRequested -= OnCloseRequested;
            }

            if (e.NewValue is WebViewModel viewModel)
            {
                viewModel.CloseRequested += OnCloseRequested;
            }
        }

        private void OnCloseRequested() => CloseRequested?.Invoke(this, EventArgs.Empty);
    }
}
