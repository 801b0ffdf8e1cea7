/*
 * Returns the string unchanged from every overload, so templates using this translator keep their
 * original text whatever translation path is given.
 */
using Common.Localizer.Helpers;

namespace TalleLin.Core.Templates.Translator;

internal class OriginalStringToOriginalTranslator : ITemplateTranslator
{
    /// <inheritdoc />
    public string Translate(string original) => original;

    /// <inheritdoc />
    public string Translate(string original, string translationPath) => DefaultTranslate(original, translationPath);

    /// <inheritdoc />
    public string DefaultTranslate(string original, string translationPath) => original;
}
