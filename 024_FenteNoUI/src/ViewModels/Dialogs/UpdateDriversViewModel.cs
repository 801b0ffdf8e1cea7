/*
 * Backs a driver-update notice with a close command, a Don't show again flag and a command that
 * opens a fixed download page. Closing only raises CloseRequest, so the owner must subscribe to
 * shut the window. IsDontShowAgain has no change notification, so the owner reads it after
 * closing.
 */
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using System;
using System.Diagnostics;

namespace FenteNo.UI.ViewModels.Dialogs
{
    public class UpdateDriversViewModel : ObservableItem
    {
        private DelegateCommand _closeCommand;
        private DelegateCommand _openHttpLinkCommand;

        public bool IsDontShowAgain { get; set; }
        public string DontShowAgainText { get { return "Don't show again".Translate(); } }

        public Uri AppIcon { get; }

        public DelegateCommand CloseCommand
        {
            get => _closeCommand ?? (_closeCommand = new DelegateCommand(CloseExecute));
        }

        public DelegateCommand OpenHttpLinkCommand
        {
            get => _openHttpLinkCommand ?? (_openHttpLinkCommand = new DelegateCommand(OpenHttpLinkExecute));
        }

        public event Action CloseRequest;

        public UpdateDriversViewModel(Uri appIcon)
        {
            AppIcon = appIcon;
        }

        private void CloseExecute()
        {
            CloseRequest?.Invoke();
        }

        private void OpenHttpLinkExecute()
        {
            try
            {
                // UseShellExecute is needed for a web address to go to the default handler. Any
                // launch failure is caught and ignored, so the command never throws.
                Process.Start(new ProcessStartInfo("https://www.intel.com/content/www/us/en/products/sku/211013/intel-iris-xe-max-graphics-96-eu/downloads.html")
                { UseShellExecute = true });
            }
            catch
            {
            }
        }
    }
}
