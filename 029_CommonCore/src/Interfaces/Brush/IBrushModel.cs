using System;
using System.Windows;

namespace Common.Core.Interfaces.Brush
{
    public interface IBrushModel
    {
        /// <summary>
        /// This is the WPF Size of doubles, not an integer size.
        /// </summary>
        event Action<Size> ImageSizeChanged;
        Size GetImageSize();
    }
}
