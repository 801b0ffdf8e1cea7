/*
 * A combobox entry for a preset. It keeps the untranslated name for matching, a translated caption
 * recomputed on every read, and a background brush.
 */
using System.Windows.Media;
using Common.Localizer.Helpers;
using Common.MVVM;

namespace FenteNo.Filters.ViewModels
{
    public class PresetFromParamsViewModel : ObservableItem
    {
        public string Caption => OriginalName.Translate();

        public string OriginalName { get; set; }

        public Brush Background { get; set; }

        public PresetFromParamsViewModel(string originalName, Brush background)
        {
            OriginalName = originalName;
            Background = background;
        }
    }
}
