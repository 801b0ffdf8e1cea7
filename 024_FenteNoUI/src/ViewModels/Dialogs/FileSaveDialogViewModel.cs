/*
 * Backs a save-changes confirmation dialog: it loads the application icon, builds a localized
 * prompt, and exposes three window commands that pass the dialog's Window parameter to a
 * FileSaveDialogModel built from the caller's success callback. The two constructors choose the
 * mode. One inserts a document name into the prompt. The other sets IsPlugin and asks whether to
 * discard changes, which turns the buttons into Yes/No and fixes the Don't Save button width.
 * Commands are created on first read and then reused.
 */
using System;
using FenteNo.UI.Dialogs;
using Prism.Commands;
using System.Windows;
using System.Windows.Media.Imaging;
using static Common.Core.Containers.AppStorages;
using Common.Localizer.Helpers;

namespace FenteNo.UI.ViewModels.Dialogs
{
    public class FileSaveDialogViewModel
    {
        private DelegateCommand<Window> _cancelCommand;
        private DelegateCommand<Window> _dontSaveCommand;
        private DelegateCommand<Window> _saveCommand;
        private BitmapImage _logo;
        private string _message;

        private FenteNo.UI.Dialogs.FileSaveDialogModel _model;

        public Action ExportComplete;

        /// <summary>
        /// The button texts and width below are recomputed from this flag on every read, but the
        /// class raises no change notification, so setting it after the view binds does not refresh
        /// them.
        /// </summary>
        public bool IsPlugin { get; set; }

        public FileSaveDialogViewModel(string filename, Action success)
        {
            _logo = GetLogo();
            string text = "Do you want to save the changes made to the document {0}?".Translate();

            // The translated template carries a {0} slot, so a filename of report.fno yields the
            // question with report.fno in place of {0}.
            _message = string.Format(text, filename);
            _model = new FenteNo.UI.Dialogs.FileSaveDialogModel(success);
        }

        public FileSaveDialogViewModel(Action success, bool isPlugin)
        {
            IsPlugin = isPlugin;
            _logo = GetLogo();

            _message = "Are you sure to Cancel your changes?".Translate();

            _model = new FenteNo.UI.Dialogs.FileSaveDialogModel(success);
        }

        /// <summary>
        /// Any exception while loading the icon returns null, so Logo may be null and the view must
        /// cope with a missing image.
        /// </summary>
        private BitmapImage GetLogo()
        {
            try
            {
                BitmapImage logo = new BitmapImage();

                // BitmapImage only accepts UriSource between BeginInit and EndInit, and EndInit is
                // what starts the actual load.
                logo.BeginInit();
                logo.UriSource = AppSettings.AppIconUri;
                logo.EndInit();

                return logo;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public BitmapImage Logo
        {
            get
            {
                return _logo;
            }
        }
        public string Message
        {
            get
            {
                return _message;
            }
        }
        public string DontSaveButtonTitle
        {
            get
            {
                return IsPlugin ? "Yes".Translate() : "Don't Save".Translate();
            }
        }
        public string CancelButtonTitle
        {
            get
            {
                return IsPlugin ? "No".Translate() : "Cancel".Translate();
            }
        }
        public double DontSaveButtonWidth
        {
            get
            {
                // NaN is WPF's Auto width, so the button sizes to its label except in plugin mode,
                // where it is fixed at 100.
                return IsPlugin ? 100 : double.NaN;
            }
        }
        public DelegateCommand<Window> CancelCommand
        {
            get
            {
                // Cached after the first read, so every binding shares one command, and the bound
                // Window reaches _model.Cancel as the argument.
                return _cancelCommand ?? (_cancelCommand = new DelegateCommand<Window>(_model.Cancel));
            }
        }
        public DelegateCommand<Window> DontSaveCommand
        {
            get
            {
                return _dontSaveCommand ?? (_dontSaveCommand = new DelegateCommand<Window>(_model.DontSave));
            }
        }
        public DelegateCommand<Window> SaveCommand
        {
            get
            {
                return _saveCommand ?? (_saveCommand = new DelegateCommand<Window>(_model.Save));
            }
        }

    }
}
