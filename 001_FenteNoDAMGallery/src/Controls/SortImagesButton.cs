/*
 * A ToggleButton with a bindable DropDownArrowColor brush; the property is registered with no
 * metadata, so it stays null until a value is set.
 */
namespace FenteNo.DAM.Gallery.Controls;

using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

public class SortImagesButton : ToggleButton
{
    public static readonly DependencyProperty DropDownArrowColorProperty = DependencyProperty.Register(
        nameof(DropDownArrowColor),
        typeof(Brush),
        typeof(SortImagesButton),
        null);

    public Brush DropDownArrowColor
    {
        get => (Brush)GetValue(DropDownArrowColorProperty);
        set => SetValue(DropDownArrowColorProperty, value);
    }
}
