/*
 * Ties a user control's visibility to one bool dependency property, so menus built on it open and
 * close through IsOpen.
 */
using System.Windows;
using System.Windows.Controls;

namespace SWPhotoEditor.Styles.UserControls
{
    /// <summary>
    /// The base of the mask editing popup menus: shown while open, collapsed otherwise.
    /// </summary>
    public class EditMaskPopupMenuBase : UserControl
    {
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(EditMaskPopupMenuBase),
                new PropertyMetadata(false, (d, e) => ((EditMaskPopupMenuBase)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public EditMaskPopupMenuBase()
        {
            // The IsOpen callback runs only when the value changes, so without this the menu would
            // start visible while IsOpen is false.
            Visibility = Visibility.Collapsed;
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }
    }
}
