/*
 * Exposes only the language a set of translated strings is for.
 */
using Common.Localizer.Enums;

namespace Common.Localizer.Interfaces
{
    public interface ITranslationData
    {
        TranslationLanguagesEnum Language { get; }
    }
}
