namespace Common.Localizer.Helpers
{
    public static class TranslatorExtension
    {
        public static string Translate(this string text)
        {
            return Translator.Instance.Translate(text);
        }
    }
}
