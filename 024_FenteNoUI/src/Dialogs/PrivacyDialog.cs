using System.Threading.Tasks;
using System.Windows;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using FenteNo.UI.ViewModels.Dialogs;
using FenteNo.UI.Views.Dialogs;

namespace FenteNo.UI.Dialogs
{
    /// <summary>
    /// Asks for the privacy and data-collection consent: shows the privacy view modally and
    /// answers with the user's choice. Next answers Apply with the two boxes as ticked; closing
    /// the window any other way answers Close with nothing allowed.
    /// </summary>
    public class PrivacyDialog : IPrivacyDialog
    {
        private readonly IOnlineUrls _onlineUrls;

        public PrivacyDialog(IOnlineUrls onlineUrls)
        {
            _onlineUrls = onlineUrls;
        }

        public Task<PrivacyDialogResult> ShowPrivacyDialog()
        {
            var application = Application.Current;
            if (!application.Dispatcher.CheckAccess())
            {
                return application.Dispatcher.Invoke(ShowPrivacyDialog);
            }

            var viewModel = new PrivacyDialogViewModel(_onlineUrls);
            var view = new PrivacyDialogView(viewModel);

            // The dialog is shown before the main window exists, so it is the program's only
            // window: closing it must not end the program by itself.
            ShutdownMode shutdownMode = application.ShutdownMode;
            application.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            try
            {
                view.ShowDialog();
            }
            finally
            {
                application.ShutdownMode = shutdownMode;
            }

            return Task.FromResult(viewModel.PrivacyDialogResult);
        }
    }
}
