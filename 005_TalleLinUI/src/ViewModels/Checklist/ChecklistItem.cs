/*
 * A bindable checklist row holding a step id, a label and a command; only IsChecked goes through
 * SetProperty, so views are told when it changes.
 */
using System.Windows.Input;
using Common.MVVM;

namespace TalleLin.UI.ViewModels.Checklist
{
    public class ChecklistItem : ObservableItem
    {
        private bool _isChecked;
        
        public ChecklistStepType Id { get; set; }
        public string Label { get; set; }

        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }

        public ICommand Command { get; set; }
    }
}
