using Common.Localizer.Enums;

namespace Common.Localizer.Helpers
{
    public static class TranslationLanguagesEnumExtensions
    {
        /// <summary>
        /// The language's data: its strings file is named after it ("de.strings").
        /// </summary>
        public static LanguageData GetLanguageData(this TranslationLanguagesEnum language) => new LanguageData(language + ".strings");
    }
}
