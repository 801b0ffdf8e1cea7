/*
 * Declares a user control that adds one double dependency property, InitialTransformX, which is
 * read and written through GetValue and SetValue. It is registered without metadata, so its
 * default value is 0.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenteNo.DAM.Gallery.Views
{
    /// <summary>
    /// Interaction logic for GlareEffectControl.xaml
    /// </summary>
    public partial class GlareEffectControl : UserControl
    {
        public static readonly DependencyProperty InitialTransformXProperty = DependencyProperty.Register("InitialTransformX", typeof(double), typeof(GlareEffectControl));

        public GlareEffectControl()
        {
            InitializeComponent();
        }

        public double InitialTransformX
        {
            get { return (double)GetValue(InitialTransformXProperty); }
            set { SetValue(InitialTransformXProperty, value); }
        }
    }
}
