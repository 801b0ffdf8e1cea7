/*
 * Lets a preset be renamed inline. RenameAsync calls GetNewNameAsync, which turns on IsNameEditing
 * and waits on a TaskCompletionSource. The view's commands complete that wait: NameChangedCommand
 * fires when the edit ends, and SetNameCommand uses the bound Name. A valid, trimmed name that
 * differs from the model's name goes to RenamePreset, which subclasses override. A false result
 * shows the dialog's error message.
 */
using Common.Infrastructure.Common.Extensions;
using Common.MVVM;
using Common.UI;
using Prism.Commands;
using TalleLin.Core.Templates.Dialogs;
using TalleLin.Core.Templates.Helpers;
using TalleLin.Core.Templates.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TalleLin.UI.ViewModels.RightPanel.Templates.Base
{
    public abstract class BasePresetActionsViewModel : ObservableItem
    {
        private string _name;
        private bool _isNameEditing;
        /// <summary>
        /// The rename now waiting for input. It is completed with a name or cancelled, and each
        /// call to GetNewNameAsync replaces it.
        /// </summary>
        private TaskCompletionSource<string> _renameTaskCompletionSource;

        private ICommand _nameChangedCommand;
        private DelegateCommandBase _setNameCommand;

        /// <summary>
        /// Диалог пресета
        /// </summary>
        protected IPresetDialog PresetDialog { get; }

        /// <summary>
        /// Название пресета
        /// </summary>
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public bool IsNameEditing
        {
            get => _isNameEditing;
            set => SetProperty(ref _isNameEditing, value);
        }

        /// <summary>
        /// Команда изменения имени пресета 
        /// </summary>
        public ICommand NameChangedCommand => _nameChangedCommand ?? (_nameChangedCommand = new DelegateCommand<EditableTextChangedEventArgs>(OnNameChangedCommand));

        /// <summary>
        /// Команда сохранения имени
        /// </summary>
        public DelegateCommandBase SetNameCommand => _setNameCommand ?? (_setNameCommand = new DelegateCommand(OnSetNameCommand));

        protected BasePresetActionsViewModel(IPresetDialog presetDialog)
        {
            PresetDialog = presetDialog;
        }

        /// <summary>
        /// Переименовать
        /// </summary>
        /// <param name="model">Модель</param>
        protected async Task RenameAsync(INewPresetModel model)
        {
            if (model == null)
            {
                return;
            }

            // The result is null when editing was cancelled, and the HasText check below then
            // skips the rename.
            string result = await GetNewNameAsync().FreeContext();

            if (result.HasText() && result != model.Name)
            {
                // The base RenamePreset returns false, so a subclass that does not override it
                // always gets the error dialog.
                if (!RenamePreset(result))
                {
                    PresetDialog.SomethingWentWrongDialog();
                }
            }
        }

        protected void OnSetNameCommand()
        {
            SetName(Name);
        }


        /// <summary>
        /// Получить Имя
        /// </summary>
        protected virtual async Task<string> GetNewNameAsync()
        {
            // Cancels any rename still waiting, so that earlier caller gets null instead of
            // waiting forever.
            _renameTaskCompletionSource?.TrySetCanceled();
            _renameTaskCompletionSource = new TaskCompletionSource<string>();

            try
            {
                IsNameEditing = true;
                return await _renameTaskCompletionSource.Task.FreeContext();
            }
            catch (OperationCanceledException)
            {
                // Обрабатывается выше по стеку.
                return null;
            }
            finally
            {
                // Runs whether a name arrived or editing was cancelled, so editing mode always
                // ends with the wait.
                IsNameEditing = false;
            }
        }

        /// <summary>
        /// Переименовать пресет
        /// </summary>
        /// <param name="newName">Новое имя</param>
        public virtual bool RenamePreset(string newName)
        {
            return false;
        }

        private void OnNameChangedCommand(EditableTextChangedEventArgs args)
        {
            // Only the Done reason submits the text. Any other reason cancels the wait, and
            // RenameAsync then does nothing.
            if (args.Reason == TextChangeReason.Done)
            {
                SetName(args.NewText);
            }
            else
            {
                _renameTaskCompletionSource.TrySetCanceled();
            }
        }

        private void SetName(string newName)
        {
            // A name that fails validation is ignored and the wait stays open, so the user can
            // keep editing.
            if (PresetsHelper.ValidateName(newName))
            {
                newName = newName.Trim();
                _renameTaskCompletionSource.TrySetResult(newName);
            }
        }
    }
}
