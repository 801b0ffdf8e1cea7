using System.IO;
using Common.Core.Interfaces;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Localizer.Helpers;

namespace FenteNo.UI.Helpers
{
    /// <summary>
    /// Checks a path a file is to be written to. A free path is used as it is; for a file that is
    /// there, the user chooses to replace it or to keep both (the new file then takes the first
    /// free "name_N" path), and, where the choice may apply to all, the choice holds for the
    /// files after it. A plug-in's result is written over the host's file; in Lightroom, whose
    /// host takes in the files it is given, both files are kept without asking.
    /// </summary>
    public class PathValidator : IPathValidator
    {
        private readonly IDialogCreator _dialogCreator;

        /// <summary>
        /// The choice that holds for the following files; null while the user is to be asked.
        /// </summary>
        private DialogResult? _choiceForAll;

        public PathValidator(IDialogCreator dialogCreator)
        {
            _dialogCreator = dialogCreator;
        }

        public bool CanApplyToAll { get; set; }

        public void ResetToDefault(bool isLightroomPlugin)
        {
            CanApplyToAll = false;
            _choiceForAll = isLightroomPlugin ? DialogResult.No : null;
        }

        public bool ValidatePath(string path, ref string validPath, bool isPluginMode)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            if (isPluginMode || !File.Exists(path))
            {
                validPath = path;
                return true;
            }

            var choice = _choiceForAll ?? AskForExistingFile(path);
            switch (choice)
            {
                case DialogResult.Yes:
                    validPath = path;
                    return true;
                case DialogResult.No:
                    validPath = GetFreePath(path);
                    return true;
                default:
                    return false;
            }
        }

        public bool ValidatePath(string path, out string validPath)
        {
            validPath = path;
            return ValidatePath(path, ref validPath, false);
        }

        /// <summary>
        /// Yes to replace the file, No to keep both, anything else to write nothing.
        /// </summary>
        private DialogResult AskForExistingFile(string path)
        {
            var messageBoxInfo = new MessageBoxInfo("File already exists".Translate(),
                string.Format("\"{0}\" already exists. Do you want to replace it?".Translate(), Path.GetFileName(path)),
                CustomMessageBoxButton.YesNoCancel)
            {
                YesButtonText = "Replace".Translate(),
                NoButtonText = "Keep both".Translate(),
            };

            var result = _dialogCreator.CustomMessageBox.ShowDialog(messageBoxInfo);
            var choice = result & ~DialogResult.CheckboxChecked;
            if (CanApplyToAll && (result & DialogResult.CheckboxChecked) != 0 && (choice == DialogResult.Yes || choice == DialogResult.No))
            {
                _choiceForAll = choice;
            }

            return choice;
        }

        /// <summary>
        /// "name_1.ext", "name_2.ext", ... beside the file: the first that is not there.
        /// </summary>
        private static string GetFreePath(string path)
        {
            var directory = Path.GetDirectoryName(path) ?? string.Empty;
            var name = Path.GetFileNameWithoutExtension(path);
            var extension = Path.GetExtension(path);
            var index = 1;
            string freePath;
            do
            {
                freePath = Path.Combine(directory, name + "_" + index + extension);
                index++;
            }
            while (File.Exists(freePath));

            return freePath;
        }
    }
}
