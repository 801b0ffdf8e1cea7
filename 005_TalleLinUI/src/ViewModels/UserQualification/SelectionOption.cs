/*
 * Base option model for the selection steps: a title with an optional description and tooltip,
 * plus an IsSelected flag. The wizard finds the current pick by searching Options for the first
 * selected item.
 */
using Common.MVVM;

namespace TalleLin.UI.ViewModels.UserQualification
{
    public class SelectionOption : ObservableItem
    {
        private bool _isSelected;
        public string Title { get; set; }
        public string Description { get; set; }
        public string Tooltip { get; set; }
        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }

        public SelectionOption(string title, string description = null, string tooltip = null)
        {
            Title = title;
            Description = description;
            Tooltip = tooltip;
        }
    }
}
