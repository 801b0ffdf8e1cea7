using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Common.MVVM.Commands
{
    /// <summary>
    /// A command that runs an asynchronous action with its parameter; a parameter of another type
    /// is passed as the type's default.
    /// </summary>
    public class AsyncCommand<T> : ICommand
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;

        public AsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute?.Invoke(parameter is T value ? value : default) ?? true;
        }

        public async void Execute(object parameter)
        {
            await _execute(parameter is T value ? value : default);
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
