using System;
using Prism.Commands;

namespace Common.Infrastructure.Mediators
{
    /// <summary>
    /// One shared command of a command manager. The part that implements the action plugs in
    /// ActionExecute and FunctionCanExecute; menus, toolbars and shortcuts run it directly or
    /// through the single DelegateCommand that ToDelegateCommand hands out.
    /// </summary>
    public class MediatorCommand
    {
        private Action _actionExecute;
        private Func<bool> _functionCanExecute;
        private DelegateCommand _delegateCommand;

        /// <summary>
        /// Setting it tells bound controls to query CanExecute again.
        /// </summary>
        public Action ActionExecute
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
        public void Execute()
        {
            _actionExecute?.Invoke();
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
        /// It reads the plugged delegates at run time, so it may be taken before they are set.
        /// </summary>
        public DelegateCommand ToDelegateCommand()
        {
            return _delegateCommand ??= new DelegateCommand(Execute, CanExecute);
        }
    }
}
