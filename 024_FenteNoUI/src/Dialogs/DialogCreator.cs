/*
 * Serves as the factory for the dialogs the UI opens. The custom message boxes are static
 * instances shared by every DialogCreator. Each Create method builds a new Windows Forms dialog
 * through FileDialogHelper and wraps it in Dialog, OpenDialog or FolderDialog. Name prompts and
 * the driver-update dialog are shown modally, and their results are returned or written to
 * settings.
 */
using System.Windows.Forms;
using FenteNo.DAM.Core.Settings;
using Common.Core.Containers;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Localizer.Helpers;
using FenteNo.UI.ViewModels.Dialogs;
using FenteNo.UI.Views.Dialogs;

namespace FenteNo.UI.Dialogs
{
    public class DialogCreator : IDialogCreator
    {
        /// <summary>
        /// Static, so every DialogCreator hands out the same three box objects. Those classes keep
        /// their view and result in static fields as well.
        /// </summary>
        private static ICustomMessageBox _customMessageBox = new CustomMessageBox();
        private static ICustomMessageBox _customInfoBox = new CustomInfoBox();
        private static ICustomMessageBox _twoButtonsMessageBox = new TwoButtonMessageBox();

        /// <summary>
        /// Unlike the custom boxes, these three dialogs are created per DialogCreator instance.
        /// </summary>
        public IMessageBox MessageBox { get; } = new MessageBox();
        public IFileOverwriteDialog FileOverwriteDialog { get; } = new FileOverwriteDialog();
        public IUpdateWindowsDialog UpdateWindowsDialog { get; } = new UpdateWindowsDialog();
        /// <summary>
        /// Both the property and the static field refer to the one shared CustomMessageBox.
        /// </summary>
        public ICustomMessageBox CustomMessageBox { get; } = _customMessageBox;
        public ICustomMessageBox TwoButtonsMessageBox { get; } = _twoButtonsMessageBox;
        public ICustomMessageBox CustomInfoBox { get; } = _customInfoBox;

        public IDialog CreateSaveFileDialog(string filter, string initialFileName, string initialDirectory)
        {
            return new Dialog(FileDialogHelper.CreateSaveFileDialog(filter, initialFileName, initialDirectory));
        }

        public IDialog CreateFolderDialog(string description)
        {
            return new FolderDialog(description);
        }

        public IDialog CreateLoadDialog(string filter)
        {
            return new Dialog(FileDialogHelper.CreateLoadDialog(filter));
        }

        public IOpenDialog CreateOpenFileDialogWithAdditionalExtensions()
        {
            return new OpenDialog(FileDialogHelper.CreateOpenFileDialogWithAdditionalExtensions());
        }

        public IDialog CreateOpenFileDialog(string fileExtension)
        {
            return new Dialog(FileDialogHelper.CreateOpenFileDialog(fileExtension));
        }

        public IOpenDialog CreateMultiFileDialog(string fileExtension)
        {
            return new OpenDialog(FileDialogHelper.CreateMultiFileDialog(fileExtension));
        }

        /// <summary>
        /// Passes false to the helper, matching the bool overload below with isTexture false, but
        /// wraps the result in Dialog rather than OpenDialog.
        /// </summary>
        public IDialog CreateOpenFileDialog()
        {
            return new Dialog(FileDialogHelper.CreateOpenFileDialog(false));
        }

        public IOpenDialog CreateMultiOpenFileDialog(string extensionFilter)
        {
            return new OpenDialog(FileDialogHelper.CreateMultiOpenFileDialog(extensionFilter));
        }

        public IOpenDialog CreateLutFileDialog()
        {
            return new OpenDialog(FileDialogHelper.CreateLutFileDialog());
        }

        public IDialog CreateOpenFileDialog(bool isTexture)
        {
            // Returns an OpenDialog through the IDialog return type.
            return new OpenDialog(FileDialogHelper.CreateOpenFileDialog(isTexture));
        }

        public string GetNewProjectName(string defaultName)
        {
            var createProjectDialog = new CreateNewNameDialog(this, TranslatorExtension.Translate("Create project"), TranslatorExtension.Translate("Project name"), defaultName, false);
            createProjectDialog.ShowDialog();
            // Read after the modal dialog has closed, so it holds whatever the dialog left in
            // NewName.
            return createProjectDialog.NewName;
        }

        public string GetNewPresetName(string defaultName)
        {
            var createProjectDialog = new CreateNewNameDialog(this, TranslatorExtension.Translate("Create Preset"), TranslatorExtension.Translate("Preset name"), defaultName, true);
            createProjectDialog.ShowDialog();
            // Shares the flow of GetNewProjectName; only the titles and the final flag differ.
            return createProjectDialog.NewName;
        }

        public void ShowUpdateDriversDialogs()
        {
            var viewModel = new UpdateDriversViewModel(AppStorages.AppSettings.AppIconUri);
            var driversDialogView = new UpdateDriversDialogView(viewModel);
            driversDialogView.ShowDialog();
            // The don't-show-again choice is saved no matter how the dialog was closed.
            SettingsProvider.DAMSettings.IsNeverCheckDrivers = viewModel.IsDontShowAgain;
        }
    }
}
