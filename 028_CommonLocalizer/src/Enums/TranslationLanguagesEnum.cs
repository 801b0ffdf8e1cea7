namespace Common.Localizer.Enums
{
    /// <summary>
    /// Interface languages; the member names are the two-letter culture names, but English.
    /// </summary>
    public enum TranslationLanguagesEnum
    {
        English,
        de,
        fr,
        it,
        es
    }
}
