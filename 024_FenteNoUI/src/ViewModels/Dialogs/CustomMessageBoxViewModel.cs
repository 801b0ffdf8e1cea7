using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Infrastructure.Enums.Dialogs;
using Common.MVVM;
using Prism.Commands;

namespace FenteNo.UI.ViewModels.Dialogs
{
    /// <summary>
    /// What a message box view shows (its title, text and buttons) and how it is closed: choosing
    /// a button raises CloseRequest with that button's result.
    /// </summary>
    public class CustomMessageBoxViewModel : ObservableItem
    {
        private MessageBoxInfo _info;
        private IReadOnlyList<KeyValuePair<string, ICommand>> _buttons;
        private bool _isCheckboxChecked;

        public event EventHandler<MessageBoxResult> CloseRequest;

        public MessageBoxInfo Info
        {
            get => _info;
            private set => SetProperty(ref _info, value);
        }

        /// <summary>
        /// The buttons of the shown message: each one's caption and the command that closes the
        /// box with its result.
        /// </summary>
        public IReadOnlyList<KeyValuePair<string, ICommand>> Buttons
        {
            get => _buttons;
            private set => SetProperty(ref _buttons, value);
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
            Buttons = GetButtons(info);
            IsCheckboxChecked = false;
        }

        /// <summary>
        /// Called when the user chooses a button.
        /// </summary>
        public void Close(MessageBoxResult result)
        {
            CloseRequest?.Invoke(this, result);
        }

        /// <summary>
        /// The confirming button answers as the callers compare: OK for a single button and for
        /// Delete-or-Cancel, Yes otherwise (an OK-Cancel box's confirming button too).
        /// </summary>
        private List<KeyValuePair<string, ICommand>> GetButtons(MessageBoxInfo info)
        {
            switch (info.Buttons)
            {
                case CustomMessageBoxButton.OkCancel:
                    return new() { Button(info.YesButtonText ?? info.OkButtonText ?? "OK", MessageBoxResult.Yes), Button(info.NoButtonText ?? info.CancelButtonText ?? "Cancel", MessageBoxResult.Cancel) };
                case CustomMessageBoxButton.DeleteOrCancel:
                    return new() { Button(info.YesButtonText ?? "Delete", MessageBoxResult.OK), Button(info.NoButtonText ?? info.CancelButtonText ?? "Cancel", MessageBoxResult.Cancel) };
                case CustomMessageBoxButton.YesNo:
                    return new() { Button(info.YesButtonText ?? "Yes", MessageBoxResult.Yes), Button(info.NoButtonText ?? "No", MessageBoxResult.No) };
                case CustomMessageBoxButton.YesNoCancel:
                    return new() { Button(info.YesButtonText ?? "Yes", MessageBoxResult.Yes), Button(info.NoButtonText ?? "No", MessageBoxResult.No), Button(info.CancelButtonText ?? "Cancel", MessageBoxResult.Cancel) };
                default:
                    return new() { Button(info.OkButtonText ?? "OK", MessageBoxResult.OK) };
            }
        }

        private KeyValuePair<string, ICommand> Button(string text, MessageBoxResult result)
        {
            return new(text, new DelegateCommand(() => Close(result)));
        }
    }
}
