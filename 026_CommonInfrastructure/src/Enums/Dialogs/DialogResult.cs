using System;

namespace Common.Infrastructure.Enums.Dialogs
{
    /// <summary>
    /// How a dialog was closed. A flags value: a message box adds CheckboxChecked to the button
    /// that closed it.
    /// </summary>
    [Flags]
    public enum DialogResult
    {
        None = 0,
        Ok = 1,
        Apply = 2,
        Cancel = 4,
        Close = 8,
        CheckboxChecked = 16,
        Yes = 32,
        No = 64,
    }
}
