/*
 * Pairs one interface language with its table of translated strings, and works out the language's
 * culture each time Culture is read.
 */
using System.Collections.Generic;
using System.Globalization;
using Common.Localizer.Enums;
using Common.Localizer.Interfaces;

namespace Common.Localizer
{
    /// <summary>
    /// One interface language: its culture and its table of translated strings.
    /// </summary>
    public class TranslationData : ITranslationData
    {
        public TranslationData(TranslationLanguagesEnum language, IReadOnlyDictionary<string, string> strings)
        {
            Language = language;
            Strings = strings;
        }

        public TranslationLanguagesEnum Language { get; }

        public IReadOnlyDictionary<string, string> Strings { get; }

        /// <summary>
        /// English becomes the culture name "en"; any other language passes its enum member name as
        /// the culture name.
        /// </summary>
        public CultureInfo Culture => CultureInfo.GetCultureInfo(Language == TranslationLanguagesEnum.English ? "en" : Language.ToString());
    }
}
