using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Common.MVVM.Commands
{
    /// <summary>
    /// A command whose action returns a task. Bound controls and key bindings run it through
    /// ICommand; the task is awaited, so its exceptions surface on the caller's context.
    /// </summary>
    public class AsyncCommand : ICommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;
        private readonly Action<Exception> _errorHandler;

        public AsyncCommand(Func<Task> execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        /// <summary>
        /// The task's exceptions go to the error handler instead of the caller's context.
        /// </summary>
        public AsyncCommand(Func<Task> execute, Action<Exception> errorHandler)
            : this(execute)
        {
            _errorHandler = errorHandler;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// True when no can-execute function was given.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _canExecute?.Invoke() ?? true;
        }

        public async void Execute(object parameter)
        {
            try
            {
                await _execute();
            }
            catch (Exception exception) when (_errorHandler != null)
            {
                _errorHandler(exception);
            }
        }
    }
}
