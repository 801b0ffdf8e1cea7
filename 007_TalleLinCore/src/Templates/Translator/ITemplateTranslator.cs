/*
 * Translates a string, optionally through a translation path, with a separate default form.
 */
namespace TalleLin.Core.Templates.Translator;

public interface ITemplateTranslator
{
    string Translate(string original);

    string Translate(string original, string translationPath);

    string DefaultTranslate(string original, string translationPath);
}
