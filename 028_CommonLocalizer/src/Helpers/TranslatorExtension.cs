namespace Common.Localizer.Helpers
{
    public static class TranslatorExtension
    {
        public static string Translate(this string text)
        {
            return Translator.Instance.Translate(text);
        }

        /// <summary>
        /// Each text translated, in the same order.
        /// </summary>
        public static System.Collections.Generic.List<string> Translate(this System.Collections.Generic.List<string> texts)
        {
            return texts?.ConvertAll(Translate);
        }

        /// <summary>
        /// The translated text with the arguments put into its places ({0}, {1}, ...).
        /// </summary>
        /// <summary>
        /// The text as the translations in the folder give it for the program's language (files
        /// named by the language, as the program's own), else as the program translates it.
        /// </summary>
        public static string Translate(this string text, string translationPath)
        {
            return TranslateFrom(text, translationPath, Translator.Instance.GetCurrentTranslation().Language) ?? text.Translate();
        }

        /// <summary>
        /// The text as the folder's translations give it for the default language (English), else
        /// the text itself.
        /// </summary>
        public static string DefaultTranslate(this string text, string translationPath)
        {
            return TranslateFrom(text, translationPath, Enums.TranslationLanguagesEnum.English) ?? text;
        }

        private static string TranslateFrom(string text, string translationPath, Enums.TranslationLanguagesEnum language)
        {
            string file = System.IO.Path.Combine(translationPath ?? string.Empty, language + ".strings");
            if (text == null || !System.IO.File.Exists(file))
            {
                return null;
            }

            return TranslationHelper.GetStringsDictionary(new System.Collections.Generic.List<string>(System.IO.File.ReadAllLines(file)))
                .TryGetValue(text, out string translated) ? translated : null;
        }

        public static string Translate(string text, params object[] args)
        {
            string translated = Translator.Instance.Translate(text);
            return args.Length == 0 || translated == null ? translated : string.Format(translated, args);
        }
    }
}
