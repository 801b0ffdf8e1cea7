/*
 * Hands out the message boxes and builds the file, folder and LUT dialogs. The dialogs for several
 * files come as IOpenDialog, whose FileNames hold more than one name. The naming methods take a
 * default name and return a string for a new project or preset.
 */
namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IDialogCreator
    {
        IMessageBox MessageBox { get; }
        IUpdateWindowsDialog UpdateWindowsDialog { get; }
        ICustomMessageBox CustomMessageBox { get; }
        ICustomMessageBox TwoButtonsMessageBox { get; }

        IDialog CreateSaveFileDialog(string filter, string initialFileName, string initialDirectory = null);
        IDialog CreateLoadDialog(string filter);
        IDialog CreateFolderDialog(string description);
        IDialog CreateOpenFileDialog(string fileExtension);
        IOpenDialog CreateMultiFileDialog(string fileExtension);
        IOpenDialog CreateMultiOpenFileDialog(string extensionFilter);
        IOpenDialog CreateLutFileDialog();
        string GetNewProjectName(string defaultName);
        string GetNewPresetName(string defaultName);
    }
}
