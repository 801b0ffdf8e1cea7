// Stand-in for Prism's DelegateCommand (Prism.Commands), written from the callers.
using System;

namespace Prism.Commands;

/// <summary>
/// A command without a parameter that calls the given delegates.
/// </summary>
public class DelegateCommand : DelegateCommandBase
{
    private readonly Action _executeMethod;
    private readonly Func<bool> _canExecuteMethod;

    public DelegateCommand(Action executeMethod)
        : this(executeMethod, () => true)
    {
    }

    public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
    {
        _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        _canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
    }

    public void Execute()
    {
        _executeMethod();
    }

    public bool CanExecute()
    {
        return _canExecuteMethod();
    }

    protected override void Execute(object parameter)
    {
        Execute();
    }

    protected override bool CanExecute(object parameter)
    {
        return CanExecute();
    }
}
