// Stand-in for Prism's DelegateCommand<T> (Prism.Commands), written from the callers.
using System;

namespace Prism.Commands;

/// <summary>
/// A command whose parameter is passed to the given delegates as a T; a null parameter arrives
/// as default(T).
/// </summary>
public class DelegateCommand<T> : DelegateCommandBase
{
    private readonly Action<T> _executeMethod;
    private readonly Func<T, bool> _canExecuteMethod;

    public DelegateCommand(Action<T> executeMethod)
        : this(executeMethod, _ => true)
    {
    }

    public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
    {
        _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        _canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
    }

    public void Execute(T parameter)
    {
        _executeMethod(parameter);
    }

    public bool CanExecute(T parameter)
    {
        return _canExecuteMethod(parameter);
    }

    protected override void Execute(object parameter)
    {
        Execute(ToParameter(parameter));
    }

    protected override bool CanExecute(object parameter)
    {
        return CanExecute(ToParameter(parameter));
    }

    /// <summary>
    /// A parameter of another type throws InvalidCastException.
    /// </summary>
    private static T ToParameter(object parameter)
    {
        return parameter == null ? default : (T)parameter;
    }
}
