using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common.Localizer.Enums;
using Common.Localizer.Helpers;
using Common.Localizer.Interfaces;

namespace Common.Localizer
{
    /// <summary>
    /// Translates interface strings into the current language; &lt;AppName&gt; in a string stands for
    /// the application's name.
    /// </summary>
    public class Translator
    {
        private TranslationData _translation = new(TranslationLanguagesEnum.English, new Dictionary<string, string>());
        private string _appName = string.Empty;
        private TranslationHelper _translationHelper;

        public static Translator Instance { get; } = new();

        public static void InitTranslateConverter(TranslationHelper translationHelper, ResourceHelper resourceHelper)
        {
            Instance._translation = translationHelper.LoadCurrentTranslation();
            Instance._appName = translationHelper.AppName ?? string.Empty;
            Instance._translationHelper = translationHelper;
        }

        /// <summary>
        /// True when the user can choose among more than one interface language.
        /// </summary>
        public bool IsMultipleTranslationsAllowed => GetCultureInfos().Skip(1).Any();

        /// <summary>
        /// The cultures of the interface languages there are strings for, English first.
        /// </summary>
        public IEnumerable<CultureInfo> GetCultureInfos() =>
            _translationHelper?.GetAvailableCultures() ?? new[] { _translation.Culture };

        /// <summary>
        /// Keeps the culture as the interface language of the next start.
        /// </summary>
        public void SaveCulture(CultureInfo culture) => _translationHelper?.SaveCulture(culture);

        public ITranslationData GetCurrentTranslation() => _translation;

        public CultureInfo GetCurrentCulture() => _translation.Culture;

        public string Translate(string text)
        {
            if (text == null)
            {
                return null;
            }

            string translated = _translation.Strings.TryGetValue(text, out string value) ? value : text;
            return translated.Replace("<AppName>", _appName);
        }
    }
}
