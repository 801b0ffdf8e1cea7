// Stand-in for Prism's ViewModelLocationProvider (Prism.Mvvm), written from the callers.
using System;
using System.Collections.Generic;

namespace Prism.Mvvm;

/// <summary>
/// Remembers, per view type, the factory that makes that view's view model.
/// </summary>
public static class ViewModelLocationProvider
{
    private static readonly Dictionary<Type, Func<object>> Factories = new();

    /// <summary>
    /// A later registration for the same view type replaces the earlier one.
    /// </summary>
    public static void Register<T>(Func<object> factory)
    {
        if (factory == null)
        {
            throw new ArgumentNullException(nameof(factory));
        }

        lock (Factories)
        {
            Factories[typeof(T)] = factory;
        }
    }

    /// <summary>
    /// Gives the view the view model registered for its type; a view with none is left as it is.
    /// </summary>
    public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContext)
    {
        Func<object> factory;
        lock (Factories)
        {
            Factories.TryGetValue(view.GetType(), out factory);
        }

        if (factory != null)
        {
            setDataContext(view, factory());
        }
    }
}
