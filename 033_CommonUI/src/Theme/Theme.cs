using System;
using System.Windows;
using System.Windows.Markup;

namespace Common.UI.Theme
{
    /// <summary>
    /// The theme's resource under the key (a name or a type, for a style); a key the program's
    /// resources do not hold leaves the property as it is.
    /// </summary>
    public class Theme : MarkupExtension
    {
        public object Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider) =>
            Application.Current?.TryFindResource(Key) ?? DependencyProperty.UnsetValue;
    }
}
