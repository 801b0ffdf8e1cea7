/*
 * Presents the preset prompts: overwrite, delete and apply confirmations, a failure notice, and a
 * Windows Forms file picker for loading a preset collection. Each confirmation goes through the
 * injected dialog creator and returns true only for its accepting result. The file picker is built
 * on first use, with a filter from the collection extension in app settings, and the same instance
 * is reused on later calls.
 */
using System.Windows;
using Common.Core.Enums;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Localizer.Helpers;
using TalleLin.Core.Templates.Dialogs;
using FenteNo.UI.Dialogs;

namespace TalleLin.UI.Dialogs.Templates
{
    internal class TemplateDialog: IPresetDialog
    {
        /// <summary>
        /// Set by GetLoadTemplateCollectionDialog on first use and kept, so every later call shows
        /// this same picker instance.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog _openFileDialog;
        private readonly IAppSettings _appSettings;
        private readonly IDialogCreator _dialogCreator;

        public TemplateDialog(IAppSettings appSettings, IDialogCreator dialogCreator)
        {
            _appSettings = appSettings;
            _dialogCreator = dialogCreator;
        }

        public bool OverwriteDialog(string templateName)
        {
            string caption = TranslatorExtension.Translate("Confirm");
            string description = TranslatorExtension.Translate(templateName + " preset already exists. \n\nDo you want to overwrite it?");

            // Confirmed only by Ok; Cancel or any other result returns false.
            return _dialogCreator.MessageBox.Show(caption, description, CustomMessageBoxButton.OkCancel) == DialogResult.Ok;
        }

        public bool DeleteDialog(string templateName)
        {
            string deleteCaption = TranslatorExtension.Translate("Delete preset permanently");
            // The name fills the {0} placeholder after translation, so any translated text must
            // keep that placeholder.
            string deleteDescription = string.Format(TranslatorExtension.Translate("This action cannot be undone. Are you sure you want to delete the preset {0}?"), templateName);
            var messageBoxInfo = new MessageBoxInfo(deleteCaption, deleteDescription, CustomMessageBoxButton.OkCancel)
            {
                YesButtonText = TranslatorExtension.Translate("Delete"),
                NoButtonText = TranslatorExtension.Translate("Cancel"),
                IsYesButtonRed = true
            };

            // This box is confirmed by Yes, the red Delete button, not by Ok, even though the
            // button set passed in is OkCancel.
            return _dialogCreator.TwoButtonsMessageBox.ShowDialog(messageBoxInfo) == DialogResult.Yes;
        }

        public bool ApplyDialog()
        {
            var messageBoxInfo = new MessageBoxInfo(
                TranslatorExtension.Translate("Confirm"),
                TranslatorExtension.Translate(@"Applying the selected Preset will remove all your previous Edits on this photo. \nThis can't be undone. Are you sure?"),
                CustomMessageBoxButton.None)
            {
                Buttons = CustomMessageBoxButton.Ok,
                OkButtonText = TranslatorExtension.Translate("Apply Preset")
            };

            // As with the overlay removal prompt, only a single Ok button labelled Apply Preset is
            // configured; any other result means the preset is not applied.
            return _dialogCreator.CustomMessageBox.ShowDialog(messageBoxInfo) == DialogResult.Ok;
        }

        public bool LoadPresetCollectionDialog(out string filePath)
        {
            var openFileDialog = GetLoadTemplateCollectionDialog();
            var result = openFileDialog.ShowDialog();
            // filePath is assigned even when the user cancels, so callers must check the return
            // value first. On the reused picker it can still hold an earlier selection.
            filePath = openFileDialog.FileName;
            return result == System.Windows.Forms.DialogResult.OK;
        }

        public void SomethingWentWrongDialog()
        {
            var description = TranslatorExtension.Translate("Oops! Something went wrong. Your preset can’t be saved.");
            // Caption is empty and no buttons are requested; nothing is returned to the caller.
            _dialogCreator.MessageBox.Show(string.Empty, description, CustomMessageBoxButton.None);
        }

        private System.Windows.Forms.OpenFileDialog GetLoadTemplateCollectionDialog()
        {
            // The first call creates and stores the picker; later calls return the stored one.
            return _openFileDialog ?? (_openFileDialog = CreateLoadTemplateCollectionDialog());
        }

        private System.Windows.Forms.OpenFileDialog CreateLoadTemplateCollectionDialog()
        {
            // The filter lists only the collection extension from app settings, wrapped as a
            // one-item list, with an empty description. LoadPresetCollectionDialog reads only
            // FileName from the resulting picker.
            return FileDialogHelper.CreateMultiOpenFileDialog(
                FileDialogHelper.GetMultiExtensionsFilter(string.Empty, _appSettings.TemplateCollectionExtension.ToSingleItemList())
                );
        }
    }
}
