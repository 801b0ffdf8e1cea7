using Common.Infrastructure.Interfaces.Dialogs;

namespace FenteNo.UI.Dialogs
{
    /// <summary>
    /// The dialog that asks before a file is overwritten. No line of the program calls it.
    /// </summary>
    public class FileOverwriteDialog : IFileOverwriteDialog
    {
    }
}
