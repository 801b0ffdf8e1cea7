using System;
using Prism.Commands;

namespace Common.Infrastructure.Mediators
{
    /// <summary>
    /// A shared command of a command manager that takes a parameter. As with MediatorCommand, the
    /// implementer plugs in ActionExecute and FunctionCanExecute; the can-execute function takes
    /// no parameter.
    /// </summary>
    public class MediatorCommand<T>
    {
        private Action<T> _actionExecute;
        private Func<bool> _functionCanExecute;
        private DelegateCommand<T> _delegateCommand;

        public Action<T> ActionExecute
        {
            get => _actionExecute;
            set
            {
                _actionExecute = value;
                RaiseCanExecuteChanged();
            }
        }

        public Func<bool> FunctionCanExecute
        {
            get => _functionCanExecute;
            set
            {
                _functionCanExecute = value;
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Does nothing while no action is plugged in.
        /// </summary>
        public void Execute(T parameter)
        {
            _actionExecute?.Invoke(parameter);
        }

        /// <summary>
        /// False while no action is plugged in; otherwise the plugged function's answer, or true
        /// when there is none.
        /// </summary>
        public bool CanExecute()
        {
            return _actionExecute != null && (_functionCanExecute?.Invoke() ?? true);
        }

        public void RaiseCanExecuteChanged()
        {
            _delegateCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Always the same instance, so RaiseCanExecuteChanged reaches every control bound to it.
        /// </summary>
        public DelegateCommand<T> ToDelegateCommand()
        {
            return _delegateCommand ??= new DelegateCommand<T>(Execute, _ => CanExecute());
        }
    }
}
