/*
 * An ItemsControl whose XAML is loaded in the constructor; pressing one of its ellipses starts the
 * same drag as a canvas press but raises KnotMouseDownCommand with the normalized pointer
 * position.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace FenteNo.Filters.Views.Filters
{
    /// <summary>
    /// Логика взаимодействия для CurveKnotsContainer.xaml
    /// </summary>
    public partial class CurveKnotsContainer : ItemsControl
    {
        public CurveKnotsContainer()
        {
            InitializeComponent();
        }

        private void Ellipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            _displayCanvas?.CaptureMouse();
            // Marking it handled keeps later bubbling handlers from also receiving this press.
            e.Handled = true;
            _isDragging = true;
            var pos = GetMousePosition();
            KnotMouseDownCommand?.Execute(pos);
        }
    }
}
