using System;
using System.Runtime.CompilerServices;
using Common.Localizer.Helpers;

namespace Common.Infrastructure.Logics.LocalizableStrings
{
    /// <summary>
    /// Texts that are kept untranslated and translated when they are shown.
    /// </summary>
    public static class LocalizableString
    {
        /// <summary>
        /// The text as a template to translate; null for no text.
        /// </summary>
        public static FormattableString GetFormattableString(string text) => text == null ? null : FormattableStringFactory.Create(text);

        /// <summary>
        /// The template translated, with its arguments put in.
        /// </summary>
        public static string GetString(FormattableString template) =>
            template == null ? null : string.Format(template.Format.Translate(), template.GetArguments());
    }
}
