using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Localizer.Enums;

namespace Common.Localizer.Helpers
{
    /// <summary>
    /// Reads the string tables of the interface language: "key" = "value"; lines in
    /// Localizations/&lt;language&gt;.strings under the settings folder.
    /// </summary>
    public class TranslationHelper
    {
        private static readonly Regex StringLine = new("^\\s*\"((?:[^\"\\\\]|\\\\.)*)\"\\s*=\\s*\"((?:[^\"\\\\]|\\\\.)*)\"\\s*;?\\s*$");
        private readonly string _settingsFolder;

        public TranslationHelper(string settingsFolder, string appName)
        {
            _settingsFolder = settingsFolder;
            AppName = appName;
        }

        public string AppName { get; }

        public static Dictionary<string, string> GetStringsDictionary(List<string> lines)
        {
            var result = new Dictionary<string, string>();
            foreach (string line in lines)
            {
                Match match = StringLine.Match(line);
                if (match.Success)
                {
                    result[Regex.Unescape(match.Groups[1].Value)] = Regex.Unescape(match.Groups[2].Value);
                }
            }

            return result;
        }

        /// <summary>
        /// The cultures of English and of the languages whose strings file is there.
        /// </summary>
        public IEnumerable<CultureInfo> GetAvailableCultures()
        {
            return Enum.GetValues<TranslationLanguagesEnum>()
                .Where(language => language == TranslationLanguagesEnum.English || File.Exists(GetStringsFile(language)))
                .Select(language => new TranslationData(language, new Dictionary<string, string>()).Culture)
                .ToList();
        }

        /// <summary>
        /// Keeps the culture's language as the one to load at the next start.
        /// </summary>
        public void SaveCulture(CultureInfo culture)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(GetSavedCultureFile()));
            File.WriteAllText(GetSavedCultureFile(), culture.TwoLetterISOLanguageName);
        }

        /// <summary>
        /// The language saved by the user, else that of the current UI culture, when one is
        /// defined for it, else English, with its strings read from its file (none when the file
        /// is missing).
        /// </summary>
        public TranslationData LoadCurrentTranslation()
        {
            string savedFile = GetSavedCultureFile();
            string name = File.Exists(savedFile) ? File.ReadAllText(savedFile).Trim() : CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            TranslationLanguagesEnum language = Enum.TryParse(name, out TranslationLanguagesEnum parsed) && Enum.IsDefined(parsed)
                ? parsed
                : TranslationLanguagesEnum.English;
            string file = GetStringsFile(language);
            Dictionary<string, string> strings = File.Exists(file) ? GetStringsDictionary(File.ReadAllLines(file).ToList()) : new Dictionary<string, string>();
            return new TranslationData(language, strings);
        }

        private string GetStringsFile(TranslationLanguagesEnum language) => Path.Combine(_settingsFolder ?? string.Empty, "Localizations", language + ".strings");

        private string GetSavedCultureFile() => Path.Combine(_settingsFolder ?? string.Empty, "Localizations", "Culture");
    }
}
