using System.Collections.Generic;
using System.Globalization;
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

        public static Translator Instance { get; } = new();

        public static void InitTranslateConverter(TranslationHelper translationHelper, ResourceHelper resourceHelper)
        {
            Instance._translation = translationHelper.LoadCurrentTranslation();
            Instance._appName = translationHelper.AppName ?? string.Empty;
        }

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
