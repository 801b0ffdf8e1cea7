/*
 * Creates overlay menu items that all share one SelectedMenuItemStorage made by this factory
 * instance. Single selection therefore holds among items from the same factory only. Each item
 * also receives the factory's navigator.
 */
using BravoRix.Filters.Models.Filters;
using TalleLin.Core.Overlays.Menu;
using TalleLin.UI.ViewModels.RightPanel.Templates.Navigation;
using Common.Core.Interfaces.Textures;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.ImageMenuItems
{
	internal class OverlayMenuItemsFactory : IOverlayMenuItemsFactory
	{
		private readonly ILayersTabNavigator _overlaysNavigator;
		private readonly SelectedMenuItemStorage _selectedMenuItemStorage;

		public OverlayMenuItemsFactory(ILayersTabNavigator overlaysNavigator)
		{
			_overlaysNavigator = overlaysNavigator;
			_selectedMenuItemStorage = new SelectedMenuItemStorage();
		}

		public IOverlayMenuItem CreateMenuItem(OverlayFilterModel filter, ITextureFrame frame)
		{
			return new OverlayMenuItem(_overlaysNavigator, _selectedMenuItemStorage, filter, frame);
		}
	}
}
