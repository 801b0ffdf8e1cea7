using System.Windows.Media;

namespace Common.UI.Colors
{
    /// <summary>
    /// The program's shared brushes: the accent colour of its own elements and the colours of
    /// the filter sliders. The brushes are frozen, so any thread may use them.
    /// </summary>
    public static class ColorsStorage
    {
        public static class CustomElement
        {
            public static System.Windows.Media.Brush MainColor { get; } = CreateBrush(0x00, 0xA2, 0xFF);
        }

        public static class Filter
        {
            public static System.Windows.Media.Brush SliderBackground { get; } = CreateBrush(0x50, 0x52, 0x53);

            public static System.Windows.Media.Brush SliderBackgroundHover { get; } = CreateBrush(0x6A, 0x6C, 0x6D);
        }

        private static System.Windows.Media.Brush CreateBrush(byte red, byte green, byte blue)
        {
            var brush = new SolidColorBrush(Color.FromRgb(red, green, blue));
            brush.Freeze();
            return brush;
        }
    }
}
