using System;
using System.Windows.Markup;

namespace Common.Localizer.Helpers
{
    /// <summary>
    /// The text in the program's language, as Translate gives it.
    /// </summary>
    public class LocalizableTextExtension : MarkupExtension
    {
        public LocalizableTextExtension(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public override object ProvideValue(IServiceProvider serviceProvider) => Text.Translate();
    }
}
