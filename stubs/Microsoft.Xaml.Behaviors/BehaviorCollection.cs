// Stand-in for Microsoft.Xaml.Behaviors' BehaviorCollection, written from the callers.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace Microsoft.Xaml.Behaviors;

/// <summary>
/// The behaviors of one element. While the collection is attached to an element, a behavior
/// added to it is attached to that element and a removed one is detached.
/// </summary>
public sealed class BehaviorCollection : FreezableCollection<Behavior>
{
    // The behaviors attached so far, to tell what a change added or removed (Clear reports no
    // old items).
    private readonly List<Behavior> _attached = new();

    public BehaviorCollection()
    {
        ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
    }

    public DependencyObject AssociatedObject { get; private set; }

    public void Attach(DependencyObject dependencyObject)
    {
        if (dependencyObject == AssociatedObject)
        {
            return;
        }
        if (AssociatedObject != null)
        {
            throw new InvalidOperationException("The behavior collection is already attached to another element.");
        }

        AssociatedObject = dependencyObject;
        Synchronize();
    }

    public void Detach()
    {
        foreach (var behavior in _attached)
        {
            behavior.Detach();
        }
        _attached.Clear();
        AssociatedObject = null;
    }

    protected override Freezable CreateInstanceCore()
    {
        return new BehaviorCollection();
    }

    private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (AssociatedObject != null)
        {
            Synchronize();
        }
    }

    private void Synchronize()
    {
        var current = this.Where(b => b != null).Distinct().ToList();

        foreach (var behavior in _attached.Except(current).ToList())
        {
            behavior.Detach();
            _attached.Remove(behavior);
        }
        foreach (var behavior in current.Except(_attached).ToList())
        {
            behavior.Attach(AssociatedObject);
            _attached.Add(behavior);
        }
    }
}
