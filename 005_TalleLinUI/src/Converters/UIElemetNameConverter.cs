/*
 * Looks up a named child element under a parent that is found once by the parameter name under the
 * main window.
 */
using Common.MVVM.Helper;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TalleLin.UI.Converters
{
    public class UIElemetNameConverter : IValueConverter
    {
        private UIElement _parent;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parent is cached per converter instance once it is found. Later calls with a
            // different parameter still search under that first parent.
            _parent ??= (UIElement)UIHelper.FindChild(Application.Current.MainWindow, parameter as string);

            var childName = value as string;

            if (_parent == null || string.IsNullOrEmpty(childName))
                return null;

            return UIHelper.FindChild(_parent, childName);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
