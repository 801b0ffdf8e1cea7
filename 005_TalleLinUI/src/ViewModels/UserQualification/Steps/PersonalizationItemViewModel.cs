/*
 * Holds one fixed line of text and an IsChecked flag that raises change notification through
 * SetProperty when toggled.
 */
using Common.MVVM;

namespace TalleLin.UI.ViewModels.UserQualification.Steps
{
    public class PersonalizationItemViewModel : ObservableItem
    {
        private bool _isChecked;

        public PersonalizationItemViewModel(string text)
        {
            Text = text;
        }

        public string Text { get; }
        public bool IsChecked { get => _isChecked; set => SetProperty(ref _isChecked, value); }
    }
}
