/*
 * Turns an enum value into display text and back, using the translated text of the member's
 * attributes. Both directions look the text up by reflection on the enum's members.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Data;
using Common.Infrastructure.Helpers;
using Common.Localizer.Helpers;

namespace TalleLin.UI.Converters
{
    public sealed class EnumToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            var memInfo = value.GetType().GetMember(value.ToString() ?? string.Empty);
            ICustomAttributeProvider[] itemAttributes = memInfo;
            // The Description attribute takes precedence; the EnumMember value is used only when
            // there is no Description.
            var displayString = AttributeHelper.GetAttribute<DescriptionAttribute>(itemAttributes)?.Description ?? AttributeHelper.GetAttribute<EnumMemberAttribute>(itemAttributes)?.Value;

            return displayString.Translate();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            var str = value.ToString();
            object result = null;

            // Each public static field of an enum type is one of its members. The match is on
            // translated Description text only, so a later match overwrites an earlier one, and no
            // match returns null.
            foreach (var fi in targetType.GetFields(BindingFlags.Static | BindingFlags.Public))
            {
                if (((DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false)).Any(attribute => attribute.Description.Translate() == str))
                {
                    result = fi.GetValue(null);
                }
            }

            return result;
        }
    }
}
