using System.Windows.Media;

namespace Common.UI.Colors
{
    public static class ColorsConverter
    {
        /// <summary>
        /// A frozen brush of the colour written as "#RRGGBB" or "#AARRGGBB".
        /// </summary>
        public static SolidColorBrush FromHex(string hex)
        {
            var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(hex));
            brush.Freeze();
            return brush;
        }
    }
}
