/*
 * Holds the one currently selected overlay menu item and unselects the previous one when another
 * is set.
 */
namespace TalleLin.UI.ViewModels.RightPanel.Overlays.ImageMenuItems
{
	internal class SelectedMenuItemStorage
	{
		private OverlayMenuItem _current;

		public void SetSelected(OverlayMenuItem frame)
		{
			if (_current != frame)
			{
				_current?.UnSelect();
				_current = frame;
			}
		}
	}
}
