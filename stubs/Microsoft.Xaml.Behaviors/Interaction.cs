// Stand-in for Microsoft.Xaml.Behaviors' Interaction, written from the callers.
using System.Windows;

namespace Microsoft.Xaml.Behaviors;

/// <summary>
/// Gives every element its own BehaviorCollection, attached to that element.
/// </summary>
public static class Interaction
{
    // Not named "Behaviors", so XAML fills the collection through GetBehaviors instead of
    // setting the property.
    private static readonly DependencyProperty ShadowBehaviorsProperty =
        DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction),
            new PropertyMetadata(null, OnBehaviorsChanged));

    /// <summary>
    /// The element's behaviors, made on first request.
    /// </summary>
    public static BehaviorCollection GetBehaviors(DependencyObject obj)
    {
        var behaviors = (BehaviorCollection)obj.GetValue(ShadowBehaviorsProperty);
        if (behaviors == null)
        {
            behaviors = new BehaviorCollection();
            obj.SetValue(ShadowBehaviorsProperty, behaviors);
        }
        return behaviors;
    }

    private static void OnBehaviorsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
        var oldBehaviors = (BehaviorCollection)args.OldValue;
        var newBehaviors = (BehaviorCollection)args.NewValue;
        if (oldBehaviors == newBehaviors)
        {
            return;
        }

        oldBehaviors?.Detach();
        newBehaviors?.Attach(obj);
    }
}
