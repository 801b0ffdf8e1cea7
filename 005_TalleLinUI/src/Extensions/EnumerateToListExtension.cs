/*
 * XAML markup extension that builds a list from the standard values of a type's TypeConverter,
 * passing each value through Converter. For an enum type, these are its declared values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace TalleLin.UI.Extensions
{
    public class EnumerateToListExtension : MarkupExtension
    {
        private Type _type;
        private IValueConverter _converter;

        public Type Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public IValueConverter Converter
        {
            get { return _converter; }
            set { _converter = value; }
        }

        public EnumerateToListExtension(Type type)
        {
            Type = type;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var converter = TypeDescriptor.GetConverter(_type);
            var list = converter.GetStandardValues(serviceProvider as ITypeDescriptorContext);
            var items = new List<object>();

            // A TypeConverter without standard values returns null here, and the result is then an
            // empty list.
            if (list != null)
            {
                foreach (var x in list)
                {
                    // Converter must be set once there is at least one value. Each value is
                    // converted with target type object, no parameter and the invariant culture.
                    items.Add(_converter.Convert(x, typeof(object), null, CultureInfo.InvariantCulture));
                }
            }

            return items;
        }
    }
}
