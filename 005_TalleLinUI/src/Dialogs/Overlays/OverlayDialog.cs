/*
 * Shows the prompts for removing an overlay: a confirmation through the injected dialog creator,
 * and a warning through a plain WPF message box.
 */
using System.Windows;
using Common.Core.Enums;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Localizer.Helpers;
using TalleLin.Core.Overlays.Dialogs;

namespace TalleLin.UI.Dialogs.Overlays
{
    internal class OverlayDialog: IOverlayDialog
    {
        private readonly IDialogCreator _dialogCreator;

        public OverlayDialog(IDialogCreator dialogCreator)
        {
            _dialogCreator = dialogCreator;
        }

        public bool DeleteDialog(string overlayName)
        {
            // The caption is empty and the question reads as the translated word for Remove
            // followed by the quoted overlay name. The None button set is replaced by a single Ok
            // button labelled Remove.
            var messageBoxInfo = new MessageBoxInfo(string.Empty, TranslatorExtension.Translate("Remove") + $" \"{overlayName}\"?", CustomMessageBoxButton.None)
            {
                Buttons = CustomMessageBoxButton.Ok,
                OkButtonText = TranslatorExtension.Translate("Remove")
            };

            // Returns true only when the result is Ok; closing the dialog any other way counts as
            // not confirmed.
            return _dialogCreator.CustomMessageBox.ShowDialog(messageBoxInfo) == DialogResult.Ok;
        }

        public void SomethingWentWrongRemoveDialog()
        {
            MessageBox.Show(TranslatorExtension.Translate(TranslatorExtension.Translate("Oops! Something went wrong. Your overlay can’t be removed.")), "", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
