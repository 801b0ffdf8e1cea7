/*
 * Maps ImageColorType color labels to shared WPF brushes and circle icons. The static constructor
 * builds every brush and image once, so all callers receive the same instances. Both lookups
 * return the transparent version for Uncolored and for any value not listed in their switch.
 * ConvertColorTypeToImageSource is an extension method on ImageColorType. ConvertColorTypeToBrush
 * is called as a plain static method. A failure inside Init, such as a resource that will not
 * resolve, surfaces as a TypeInitializationException on first use of the type.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Infrastructure.Common;

public static class ImageColorConverter
{
    private static BitmapImage _transparentCircleImage;
    private static BitmapImage _redCircleImage;
    private static BitmapImage _yellowCircleImage;
    private static BitmapImage _greenCircleImage;
    private static BitmapImage _blueCircleImage;
    private static BitmapImage _purpleCircleImage;

    private static SolidColorBrush _transparentColor;
    private static SolidColorBrush _redColor;
    private static SolidColorBrush _yellowColor;
    private static SolidColorBrush _greenColor;
    private static SolidColorBrush _blueColor;
    private static SolidColorBrush _purpleColor;

    static ImageColorConverter()
    {
        Init();
    }

    /// <summary>
    /// Returns the cached BitmapImage. The same object goes to every caller, so a change made to it
    /// shows everywhere it is used.
    /// </summary>
    public static BitmapImage ConvertColorTypeToImageSource(this ImageColorType imageColorType)
    {
        switch (imageColorType)
        {
            case ImageColorType.Blue:
                return _blueCircleImage;
            case ImageColorType.Green:
                return _greenCircleImage;
            case ImageColorType.Red:
                return _redCircleImage;
            case ImageColorType.Yellow:
                return _yellowCircleImage;
            case ImageColorType.Purple:
                return _purpleCircleImage;
            default:
                // Uncolored, and any value outside the cases above, gets the transparent circle.
                return _transparentCircleImage;
        }
    }

    public static SolidColorBrush ConvertColorTypeToBrush(ImageColorType imageColorType)
    {
        switch (imageColorType)
        {
            case ImageColorType.Blue:
                return _blueColor;
            case ImageColorType.Green:
                return _greenColor;
            case ImageColorType.Red:
                return _redColor;
            case ImageColorType.Yellow:
                return _yellowColor;
            case ImageColorType.Purple:
                return _purpleColor;
            default:
                // Uncolored, and any value outside the cases above, gets the transparent brush.
                return _transparentColor;
        }
    }

    private static void Init()
    {
        // The hex strings use the #AARRGGBB form, so the leading ff means full opacity.
        // ConvertFromString returns object, which is why the cast is needed.
        var redColor = (Color)ColorConverter.ConvertFromString("#ffff554c");
        var yellowColor = (Color)ColorConverter.ConvertFromString("#ffffef0b");
        var greenColor = (Color)ColorConverter.ConvertFromString("#ff66f036");
        var blueColor = (Color)ColorConverter.ConvertFromString("#ff009bff");
        var purpleColor = (Color)ColorConverter.ConvertFromString("#ffe473ff");

        // The parameterless constructor leaves Color at its default value, with all four channels
        // zero, so this brush paints nothing visible.
        _transparentColor = new SolidColorBrush();
        _redColor = new SolidColorBrush(redColor);
        _yellowColor = new SolidColorBrush(yellowColor);
        _greenColor = new SolidColorBrush(greenColor);
        _blueColor = new SolidColorBrush(blueColor);
        _purpleColor = new SolidColorBrush(purpleColor);

        // Pack URIs resolve against the Aperty.Parts assembly, which holds the gallery's images.
        _transparentCircleImage = new BitmapImage(new Uri(@"pack://application:,,,/Aperty.Parts;component/001_FenteNoDAMGallery/src/Resources/TransparentCircle.png", UriKind.Absolute));
        _redCircleImage = new BitmapImage(new Uri(@"pack://application:,,,/Aperty.Parts;component/001_FenteNoDAMGallery/src/Resources/RedCircle.png", UriKind.Absolute));
        _yellowCircleImage = new BitmapImage(new Uri(@"pack://application:,,,/Aperty.Parts;component/001_FenteNoDAMGallery/src/Resources/YellowCircle.png", UriKind.Absolute));
        _greenCircleImage = new BitmapImage(new Uri(@"pack://application:,,,/Aperty.Parts;component/001_FenteNoDAMGallery/src/Resources/GreenCircle.png", UriKind.Absolute));
        _blueCircleImage = new BitmapImage(new Uri(@"pack://application:,,,/Aperty.Parts;component/001_FenteNoDAMGallery/src/Resources/BlueCircle.png", UriKind.Absolute));
        _purpleCircleImage = new BitmapImage(new Uri(@"pack://application:,,,/Aperty.Parts;component/001_FenteNoDAMGallery/src/Resources/PurpleCircle.png", UriKind.Absolute));
    }
}
