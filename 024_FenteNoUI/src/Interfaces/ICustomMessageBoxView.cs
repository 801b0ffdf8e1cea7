/*
 * These placement properties mirror Window's, so a caller can put the box over an owner or centre
 * it on screen before showing it; MessageBoxClosed reports the chosen button.
 */
using System;
using System.Windows;
using Common.Infrastructure.DataModels.Dialogs;

namespace FenteNo.UI.Interfaces
{
    public interface ICustomMessageBoxView
    {
        event EventHandler<CustomMessageBoxClosedEventArgs> MessageBoxClosed;

        Window Owner { get; set; }

        WindowStartupLocation WindowStartupLocation { get; set; }

        bool ShowInTaskbar { get; set; }

        bool Topmost { get; set; }

        void ShowDialog(MessageBoxInfo info);
    }
}
