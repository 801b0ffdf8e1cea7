// Stand-in for Prism's DelegateCommandBase (Prism.Commands), written from the callers.
using System;
using System.Threading;
using System.Windows.Input;

namespace Prism.Commands;

/// <summary>
/// Base of the delegate commands: an ICommand whose CanExecuteChanged is raised on demand.
/// </summary>
public abstract class DelegateCommandBase : ICommand
{
    private readonly SynchronizationContext _synchronizationContext;

    protected DelegateCommandBase()
    {
        // Handlers of CanExecuteChanged usually touch bound controls, so they run on the context
        // the command was created on.
        _synchronizationContext = SynchronizationContext.Current;
    }

    public event EventHandler CanExecuteChanged;

    /// <summary>
    /// Tells the bound controls to query CanExecute again.
    /// </summary>
    public void RaiseCanExecuteChanged()
    {
        OnCanExecuteChanged();
    }

    protected virtual void OnCanExecuteChanged()
    {
        var handler = CanExecuteChanged;
        if (handler == null)
        {
            return;
        }

        if (_synchronizationContext != null && _synchronizationContext != SynchronizationContext.Current)
        {
            _synchronizationContext.Post(_ => handler(this, EventArgs.Empty), null);
        }
        else
        {
            handler(this, EventArgs.Empty);
        }
    }

    protected abstract void Execute(object parameter);

    protected abstract bool CanExecute(object parameter);

    void ICommand.Execute(object parameter)
    {
        Execute(parameter);
    }

    bool ICommand.CanExecute(object parameter)
    {
        return CanExecute(parameter);
    }
}
