/*
 * Login screen code-behind. When the embedded web control asks to close, the whole application is
 * shut down on the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace FenteNo.UI.Views
{
    public partial class LoginView : UserControl
    {
        public LoginView()
        {
            InitializeComponent();
        }

        private void WebControl_CloseRequested(object sender, EventArgs e)
        {
            Dispatcher?.Invoke(() => Application.Current.Shutdown());
        }
    }
}
