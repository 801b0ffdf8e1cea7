/*
 * Supplies the Prism DelegateCommands for the overlay context menu. Each command is created on the
 * first read of its property and cached. The CanExecute checks read _overlays, a snapshot taken
 * from the overlays manager at construction and again on each Refresh. Remove instead looks up the
 * selected item in the manager's current list.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;
using Prism.Commands;
using TalleLin.Core.Overlays;
using TalleLin.Core.Overlays.Menu;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.ImageMenuItems
{
	public class OverlaysCommandProvider
	{
		private DelegateCommand _bringToFrontCommand;
		private DelegateCommand _selectLayerCommand;
		private DelegateCommand _sendToBackCommand;
		private DelegateCommand _bringForwardCommand;
		private DelegateCommand _sendBackwardCommand;
		private DelegateCommand _duplicateCommand;

		private readonly IOverlaysManager _overlaysManager;
		private IReadOnlyCollection<IOverlayMenuItem> _overlays;
		private DelegateCommand _removeCommand;

		public DelegateCommand SelectLayerCommand => _selectLayerCommand ?? (_selectLayerCommand = new DelegateCommand(SelectLayerCommandExecute, SelectLayerCommandCanExecute));

		public DelegateCommand BringToFrontCommand => _bringToFrontCommand 
			?? (_bringToFrontCommand = new DelegateCommand(BringToFrontCommandExecute, CanMoveForward));

		public DelegateCommand SendToBackCommand => _sendToBackCommand
			?? (_sendToBackCommand = new DelegateCommand(SendToBackCommandExecute, CanMoveBackward));

		public DelegateCommand BringForwardCommand => _bringForwardCommand 
			?? (_bringForwardCommand = new DelegateCommand(BringForwardCommandExecute, CanMoveForward));

		public DelegateCommand SendBackwardCommand => _sendBackwardCommand
			?? (_sendBackwardCommand = new DelegateCommand(SendBackwardCommandExecute, CanMoveBackward));

		public DelegateCommand DuplicateCommand => _duplicateCommand
			?? (_duplicateCommand = new DelegateCommand(DuplicateCommandExecute, AnySelected));

		public DelegateCommand RemoveCommand => _removeCommand
			?? (_removeCommand = new DelegateCommand(RemoveCommandExecute, AnySelected));

		public OverlaysCommandProvider(IOverlaysManager overlaysManager)
		{
			_overlaysManager = overlaysManager;
			// The snapshot is read by every CanExecute check until Refresh replaces it.
			_overlays = overlaysManager.GetOverlays();
		}

		/// <summary>
		/// Call Refresh after the overlay list or the selection changes, or the CanExecute checks
		/// evaluate a stale list. It only replaces the snapshot and does not raise
		/// CanExecuteChanged.
		/// </summary>
		internal void Refresh()
		{
			_overlays = _overlaysManager.GetOverlays();
		}

		/// <summary>
		/// True only with at least two overlays and one of them selected. With a single selected
		/// overlay, Count is 1 and the move commands are disabled.
		/// </summary>
		private bool CanMove()
		{
			return _overlays.Count > 1 && AnySelected();
		}

		/// <summary>
		/// Backs the Duplicate and Remove commands, which are enabled whenever any overlay in the
		/// snapshot is selected.
		/// </summary>
		private bool AnySelected()
		{
			return _overlays.Any(x => x.IsSelected);
		}

		private bool CanMoveForward()
		{
			return CanMove();
		}

		private bool CanMoveBackward()
		{
			return CanMove();
		}

		/// <summary>
		/// Enabled when the snapshot has at least one overlay, so the submenu can be opened.
		/// </summary>
		private bool SelectLayerCommandCanExecute()
		{
			return _overlays.HasItems();
		}

		private void SelectLayerCommandExecute()
		{

		}

		/// <summary>
		/// Deletes the filter of the first selected item in the manager's current list. The
		/// AnySelected CanExecute check is what keeps this from being reached with nothing
		/// selected.
		/// </summary>
		private void RemoveCommandExecute()
		{
			GetSelectedMenuItem().Filter.Delete();
		}

		private void DuplicateCommandExecute()
		{
			var selected = GetSelectedMenuItem().Filter;
		}

		private void SendBackwardCommandExecute()
		{
		}

		private void BringForwardCommandExecute()
		{
		}

		private void SendToBackCommandExecute()
		{
		}

		private void BringToFrontCommandExecute()
		{
		}

		private IFilterDTO GetSelected()
		{
			return GetSelectedMenuItem()?.Filter.GetDTO();
		}

		/// <summary>
		/// Queries the manager afresh instead of the _overlays snapshot, so it sees overlays added
		/// or removed since the last Refresh.
		/// </summary>
		private IOverlayMenuItem GetSelectedMenuItem()
		{
			return _overlaysManager.GetOverlays().FirstOrDefault(x => x.IsSelected);
		}
	}
}
