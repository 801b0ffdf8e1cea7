/*
 * On a tab change, asks the nearest AnimatedExpander above the TabControl to bring its header into
 * view; the expander is found on the first change and cached.
 */
using Common.MVVM.Helper;
using Common.UI.Controls;
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;

namespace TalleLin.UI.Behaviors;

public class ScrollIntoViewSelectedTabBehavior : Behavior<TabControl>
{
    private AnimatedExpander _animatedExpander;

    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.SelectionChanged += OnSelectionChanged;
    }

    private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // SelectionChanged bubbles, so changes raised by selectors nested inside a tab are ignored
        // here.
        if (e.OriginalSource is not TabControl)
        {
            return;
        }

        _animatedExpander ??= UIHelper.FindParent<AnimatedExpander>(sender as UIElement);
        _animatedExpander?.AutoBringHeaderIntoView();
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();
        AssociatedObject.SelectionChanged -= OnSelectionChanged;
    }
}
