using System;
using System.Windows;
using Common.Infrastructure.DataModels.Dialogs;
using Common.MVVM;

namespace FenteNo.UI.ViewModels.Dialogs
{
    /// <summary>
    /// What a message box view shows (its title, text and buttons) and how it is closed: choosing
    /// a button raises CloseRequest with that button's result.
    /// </summary>
    public class CustomMessageBoxViewModel : ObservableItem
    {
        private MessageBoxInfo _info;
        private bool _isCheckboxChecked;

        public event EventHandler<MessageBoxResult> CloseRequest;

        public MessageBoxInfo Info
        {
            get => _info;
            private set => SetProperty(ref _info, value);
        }

        public bool IsCheckboxChecked
        {
            get => _isCheckboxChecked;
            set => SetProperty(ref _isCheckboxChecked, value);
        }

        /// <summary>
        /// Loads the message to show; each showing starts with the checkbox cleared.
        /// </summary>
        public void Show(MessageBoxInfo info)
        {
            Info = info;
            IsCheckboxChecked = false;
        }

        /// <summary>
        /// Called when the user chooses a button.
        /// </summary>
        public void Close(MessageBoxResult result)
        {
            CloseRequest?.Invoke(this, result);
        }
    }
}
