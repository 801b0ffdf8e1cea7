/*
 * Pairs the translated text of a combo entry with a PNG resource path named after the untranslated
 * text; null text gives a null icon.
 */
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;
using System.Reflection;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
    public class ImageComboboxItemViewModel
    {
        public string ItemIcon { get; private set; }

        public string Text { get; private set; }

        public ImageComboboxItemViewModel(string text)
        {
            Text = text.Translate();
            ItemIcon = text == null ? null : Assembly.GetExecutingAssembly().GetName().Name.GetResourcePath("Resources", text + ".png");
        }
    }
}
