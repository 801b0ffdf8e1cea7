/*
 * Builds the context menu for overlays. The menu has a "Select Layer" submenu with one checkable
 * entry per overlay, followed by Duplicate, four z-order commands and Remove, all backed by one
 * OverlaysCommandProvider created here. The "Select Layer" item is created once, and only its
 * children are replaced on each request. The other entries are new objects every time. Hovering an
 * entry highlights that overlay's texture frame, and clicking it selects that overlay.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.UI.DataModels;
using Common.UI.Interfaces.MenuItems;
using Common.Core.Interfaces.Texture;
using Common.Core.Interfaces.Textures;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;
using TalleLin.Core.Overlays;
using TalleLin.Core.Overlays.Menu;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.ImageMenuItems
{
	internal class OverlaysImageMenuItemsProvider : IOverlaysImageMenuItemsProvider
	{
		private readonly IOverlaysManager _overlaysManager;
		private readonly IDispatcher _dispatcher;
		private readonly IMoveTextureModel _moveTextureModel;
		private readonly SelectableMenuItem _selectLayerMenuItem;
		private readonly OverlaysCommandProvider _overlaysCommandProvider;

		public OverlaysImageMenuItemsProvider(IOverlaysManager overlaysManager, IDispatcher dispatcher, IMoveTextureModel moveTextureModel)
		{
			_overlaysManager = overlaysManager;
			_dispatcher = dispatcher;
			_overlaysCommandProvider = new OverlaysCommandProvider(_overlaysManager);
			_moveTextureModel = moveTextureModel;
			_selectLayerMenuItem = new SelectableMenuItem("Select Layer".Translate(), _overlaysCommandProvider.SelectLayerCommand);
		}

		public IReadOnlyCollection<ICommonMenuItem> GetOverlaysMenuItems(ITextureFrame movingFrameModel)
		{
			// The submenu children are rebuilt before Refresh, so the new entries and the command
			// checks both use the manager's current overlays.
			_selectLayerMenuItem.Children = GetOverlaysList();
			_overlaysCommandProvider.Refresh();

			return new ICommonMenuItem[]
			{
				_selectLayerMenuItem,
				new SelectableMenuItem("Duplicate".Translate(), _overlaysCommandProvider.DuplicateCommand),
				new MenuSeparator(),
				new SelectableMenuItem("Bring to Front".Translate(), _overlaysCommandProvider.BringToFrontCommand),
				new SelectableMenuItem("Send to Back".Translate(), _overlaysCommandProvider.SendToBackCommand),
				new SelectableMenuItem("Bring Forward".Translate(), _overlaysCommandProvider.BringForwardCommand),
				new SelectableMenuItem("Send Backward".Translate(), _overlaysCommandProvider.SendBackwardCommand),
				new MenuSeparator(),
				new SelectableMenuItem("Remove".Translate(), _overlaysCommandProvider.RemoveCommand)
			};
		}

		private ObservableCollection<ICommonMenuItem> GetOverlaysList()
		{
			// Entries appear in the reverse of the manager's order. For example, overlays [A, B,
			// C] give the submenu C, B, A.
			return _overlaysManager
				.GetOverlays()
				.Select(CreateOverlayMenuItem)
				.Reverse()
				.ToObservableCollection();
		}

		private ICommonMenuItem CreateOverlayMenuItem(IOverlayMenuItem menuItem)
		{
			// The check mark comes from the item's selection at the moment the menu is built. The
			// three callbacks handle click, hover start and hover end.
			return new SelectableMenuItem<IOverlayMenuItem>(menuItem, menuItem.Name, OnSelectOverlay, OnMouseEnter, OnMouseLeave) { IsChecked = menuItem.IsSelected };
		}

		private void OnMouseLeave(SelectableMenuItem<IOverlayMenuItem> menuItem)
		{
			menuItem.ItemData.SetHighlighted(false);
		}

		private void OnMouseEnter(SelectableMenuItem<IOverlayMenuItem> menuItem)
		{
			menuItem.ItemData.SetHighlighted(true);
		}

		/// <summary>
		/// Select lets the shared storage unselect any previously selected overlay. UpdateIsChecked
		/// refreshes this entry's check mark, and Refresh lets the commands see the new selection.
		/// </summary>
		private void OnSelectOverlay(SelectableMenuItem<IOverlayMenuItem> menuItem)
		{
			var overlayMenu = menuItem.ItemData;
			overlayMenu.Select();
			menuItem.UpdateIsChecked(overlayMenu);
			_overlaysCommandProvider.Refresh();
		}
	}
}
