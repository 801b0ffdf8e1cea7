/*
 * Backs a name-entry dialog. The constructor seeds the title, the empty-state text, the initial
 * name and whether two buttons are shown. Both commands end by invoking the caller's close action.
 * Only SetNewNameCommand sets IsSetNewName first, so after closing the caller tells confirmation
 * from dismissal by that flag and then reads NewName.
 */
using Common.Infrastructure.Interfaces.Dialogs;
using Common.MVVM;
using Prism.Commands;
using System;

namespace FenteNo.UI.ViewModels.Dialogs
{
    public class SetNewNameViewModel : ObservableItem
    {
        private readonly IDialogCreator _dialogCreator;
        private readonly Action _closeAction;

        private string _newName;
        private string _title;
        private string _emptyText;
        private bool _isTwoButtonDialog;

        private DelegateCommand _setNewNameCommand;

        /// <summary>
        /// Once set to true it is never reset, so one instance serves a single confirmation.
        /// </summary>
        public bool IsSetNewName { get; private set; }

        public string NewName
        {
            get => _newName;
            set
            {
                SetProperty(ref _newName, value);
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                SetProperty(ref _title, value);
            }
        }

        public string EmptyText
        {
            get => _emptyText;
            set
            {
                SetProperty(ref _emptyText, value);
            }
        }
        
        public bool IsTwoButtonDialog
        {
            get => _isTwoButtonDialog;
            set
            {
                SetProperty(ref _isTwoButtonDialog, value);
            }
        }

        public DelegateCommand SetNewNameCommand
        {
            get => _setNewNameCommand ?? (_setNewNameCommand = new DelegateCommand(SetNewNameCommandExecute));
        }

        public DelegateCommand CloseWindowCommand
        {
            // Unlike SetNewNameCommand, a new command object is created on every read of this
            // property.
            get=> new DelegateCommand(CloseWindow);
        }

        public SetNewNameViewModel(Action closeAction, IDialogCreator dialogCreator, string title, string emptyText, string defaultText, bool isTwoButtonDialog)
        {
            _dialogCreator = dialogCreator;
            _closeAction = closeAction;

            Title = title;
            EmptyText = emptyText;
            NewName = defaultText;
            IsTwoButtonDialog = isTwoButtonDialog;
        }

        private void CloseWindow()
        {
            // A null close action makes closing a no-op, while SetNewNameCommand still sets its
            // flag.
            _closeAction?.Invoke();
        }

        private void SetNewNameCommandExecute()
        {
            IsSetNewName = true;
            CloseWindow();
        }
    }
}
