// Stand-in for Microsoft.Xaml.Behaviors' Behavior<T>, written from the callers.
using System.Windows;

namespace Microsoft.Xaml.Behaviors;

/// <summary>
/// A behavior that attaches only to a T.
/// </summary>
public abstract class Behavior<T> : Behavior where T : DependencyObject
{
    protected Behavior()
        : base(typeof(T))
    {
    }

    protected new T AssociatedObject => (T)base.AssociatedObject;
}
