using FenteNo.Filters.Tabs;
using TalleLin.UI.ViewModels.RightPanel.Templates.Interfaces;

namespace TalleLin.UI.ViewModels.RightPanel.Templates.Navigation;

/// <summary>
/// Navigates the presets panel between its collections tabs.
/// </summary>
public interface ITemplatesTabNavigator : ITabNavigator<ICollectionsTabViewModel>
{
}
