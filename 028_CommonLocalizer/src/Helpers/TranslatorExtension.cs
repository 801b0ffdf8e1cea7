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
        public static string Translate(string text, params object[] args)
        {
            string translated = Translator.Instance.Translate(text);
            return args.Length == 0 || translated == null ? translated : string.Format(translated, args);
        }
    }
}
