/*
 * Handles left presses in the preview phase while the popup is closed, so they never reach its
 * content; presses on an open popup pass through unchanged.
 */
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace TalleLin.UI.Behaviors;

public class NoRaiseClickPopupBehavior : Behavior<Popup>
{
    protected override void OnAttached()
    {
        base.OnAttached();

        AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
    }

    private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (!AssociatedObject.IsOpen)
        {
            e.Handled = true;
        }
    }
}
