using System;
using System.Windows;
using System.Windows.Markup;

namespace Common.UI.Theme
{
    /// <summary>
    /// A resource shared by the program's views (a logo, say), by its path in the program's
    /// resources.
    /// </summary>
    public class SharedResourceExtension : MarkupExtension
    {
        public string Link { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider) =>
            Application.LoadComponent(new Uri("/Aperty.Parts;component/" + Link, UriKind.Relative));
    }
}
