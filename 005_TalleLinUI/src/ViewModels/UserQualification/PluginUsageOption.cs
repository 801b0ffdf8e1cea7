/*
 * A checkable plugin-usage choice: Title and IconPath are for display, and AnalyticsName feeds the
 * analytics string built at personalization. IsSelected raises change notification through
 * SetProperty, and several usages can be selected at once.
 */
namespace TalleLin.UI.ViewModels.UserQualification
{
    public class PluginUsageOption : Common.MVVM.ObservableItem
    {
        private bool _isSelected;

        public PluginUsageOption(string title, string iconPath, string analyticsName)
        {
            Title = title;
            IconPath = iconPath;
            AnalyticsName = analyticsName;
        }

        public string Title { get; set; }
        public string IconPath { get; set; }
        public string AnalyticsName { get; set; }
        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
    }
}
