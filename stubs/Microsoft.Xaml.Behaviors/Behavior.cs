// Stand-in for Microsoft.Xaml.Behaviors' Behavior, written from the callers.
using System;
using System.Windows;

namespace Microsoft.Xaml.Behaviors;

/// <summary>
/// A piece of behaviour attached to one element. It is a Freezable so that, once in an element's
/// BehaviorCollection, bindings on its properties see the element's DataContext.
/// </summary>
public abstract class Behavior : Freezable
{
    private readonly Type _associatedType;
    private DependencyObject _associatedObject;

    protected Behavior(Type associatedType)
    {
        _associatedType = associatedType;
    }

    protected Type AssociatedType => _associatedType;

    protected DependencyObject AssociatedObject => _associatedObject;

    /// <summary>
    /// Attaches to the element and calls OnAttached. A behavior serves one element at a time.
    /// </summary>
    public void Attach(DependencyObject dependencyObject)
    {
        if (dependencyObject == _associatedObject)
        {
            return;
        }
        if (_associatedObject != null)
        {
            throw new InvalidOperationException("The behavior is already attached to another element.");
        }
        if (!_associatedType.IsInstanceOfType(dependencyObject))
        {
            throw new InvalidOperationException(
                $"{GetType().Name} can only be attached to a {_associatedType.Name}, not a {dependencyObject.GetType().Name}.");
        }

        _associatedObject = dependencyObject;
        OnAttached();
    }

    /// <summary>
    /// Calls OnDetaching, then lets go of the element.
    /// </summary>
    public void Detach()
    {
        if (_associatedObject == null)
        {
            return;
        }

        OnDetaching();
        _associatedObject = null;
    }

    protected virtual void OnAttached()
    {
    }

    protected virtual void OnDetaching()
    {
    }

    protected override Freezable CreateInstanceCore()
    {
        return (Freezable)Activator.CreateInstance(GetType());
    }
}
