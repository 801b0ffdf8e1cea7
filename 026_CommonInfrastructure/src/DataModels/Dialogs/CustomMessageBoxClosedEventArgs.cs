using System;
using System.Windows;

namespace Common.Infrastructure.DataModels.Dialogs
{
    /// <summary>
    /// How a message box was closed: the button chosen and whether its checkbox was ticked.
    /// </summary>
    public class CustomMessageBoxClosedEventArgs : EventArgs
    {
        public MessageBoxResult DialogResult { get; set; }

        public bool IsCheckboxChecked { get; set; }
    }
}
