/*
 * Forwards every overload to the localizer's string extensions, passing the translation path
 * through where one is given, so template text comes back localized.
 */
using Common.Localizer.Helpers;

namespace TalleLin.Core.Templates.Translator;

internal class TemplateTranslator : ITemplateTranslator
{
    /// <inheritdoc />
    public string Translate(string original) => original.Translate();

    /// <inheritdoc />
    public string Translate(string original, string translationPath) => original.Translate(translationPath);

    /// <inheritdoc />
    public string DefaultTranslate(string original, string translationPath) => original.DefaultTranslate(translationPath);
}
