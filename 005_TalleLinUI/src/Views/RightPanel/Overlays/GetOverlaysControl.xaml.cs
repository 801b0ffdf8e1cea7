/*
 * User control that loads its XAML and exposes one dependency property, BackgroundBlurElement,
 * through which a FrameworkElement can be set or bound.
 */
using System.Windows;
using System.Windows.Controls;

namespace TalleLin.UI.Views.RightPanel.Overlays
{
    public partial class GetOverlaysControl : UserControl
    {
        /// <summary>
        /// The default is null, so the property stays empty until it is set or bound.
        /// </summary>
        public static readonly DependencyProperty BackgroundBlurElementProperty =
            DependencyProperty.Register(nameof(BackgroundBlurElement), typeof(FrameworkElement),
                typeof(GetOverlaysControl), new PropertyMetadata(null));

        public GetOverlaysControl()
        {
            InitializeComponent();
        }

        public FrameworkElement BackgroundBlurElement
        {
            get => (FrameworkElement)GetValue(BackgroundBlurElementProperty);
            set => SetValue(BackgroundBlurElementProperty, value);
        }
    }
}
