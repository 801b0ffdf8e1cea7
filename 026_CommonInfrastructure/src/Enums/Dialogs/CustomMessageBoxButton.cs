/*
 * The button sets a message box can be given through MessageBoxInfo.Buttons.
 */
namespace Common.Infrastructure.Enums.Dialogs
{
    public enum CustomMessageBoxButton
    {
        None,
        Ok,
        OkCancel,
        YesNo,
        YesNoCancel,
        DeleteOrCancel,
    }
}
