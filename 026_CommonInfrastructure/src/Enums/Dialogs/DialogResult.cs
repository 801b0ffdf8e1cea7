namespace Common.Infrastructure.Enums.Dialogs
{
    public enum DialogResult
    {
        None,
        Ok,
        Apply,
        Cancel,
        Close,
        CheckboxChecked,
    }
}
