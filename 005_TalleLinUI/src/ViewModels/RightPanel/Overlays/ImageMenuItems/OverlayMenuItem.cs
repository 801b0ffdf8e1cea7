/*
 * Joins an overlay filter model and its texture frame into one menu entry and keeps their
 * selection in step. The constructor subscribes to SelectionChanged on both, and Dispose removes
 * those handlers. Selection goes through a SelectedMenuItemStorage shared with the other items,
 * which unselects the previous item when this one is selected. A selection change on the filter
 * also moves the navigator to the overlay details or back, while a change on the texture frame
 * does not navigate.
 */
using Common.Core.Interfaces.Textures;
using System;
using FenteNo.Filters.Models;
using BravoRix.Filters.Models.Filters;
using TalleLin.Core.Overlays.Menu;
using TalleLin.UI.ViewModels.RightPanel.Templates.Navigation;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.ImageMenuItems
{
	public class OverlayMenuItem : IOverlayMenuItem, IDisposable
	{
		private readonly ILayersTabNavigator _overlaysNavigator;
		private readonly SelectedMenuItemStorage _selectedMenuItemStorage;

		public OverlayFilterModel Filter { get; }

		public ITextureFrame TextureFrame { get; }

		public string Name => Filter.Name;

		public bool IsSelected { get; private set; }

		internal OverlayMenuItem(ILayersTabNavigator overlaysNavigator, SelectedMenuItemStorage selectedMenuItemStorage, OverlayFilterModel filter, ITextureFrame textureFrame)
		{
			_overlaysNavigator = overlaysNavigator;
			_selectedMenuItemStorage = selectedMenuItemStorage;
			Filter = filter;
			TextureFrame = textureFrame;

			filter.SelectionChanged += OnFilterSelectionChanged;
			textureFrame.SelectionChanged += OnTextureSelectionChanged;
		}

		public void SetHighlighted(bool isHighlighted)
		{
			TextureFrame.SetHighlighted(isHighlighted);
		}

		public void Select()
		{
			// The guard registers the item in the storage only on the first Select. Filter.Select
			// and TextureFrame.Select still run on every call.
			if (!IsSelected)
			{
				IsSelected = true;
				_selectedMenuItemStorage.SetSelected(this);
			}
			Filter.Select();
			TextureFrame.Select();
		}

		public void Dispose()
		{
			Filter.SelectionChanged -= OnFilterSelectionChanged;
			TextureFrame.SelectionChanged -= OnTextureSelectionChanged;
		}

		/// <summary>
		/// Unlike OnTextureSelectionChanged, this handler also moves the navigator.
		/// </summary>
		private void OnFilterSelectionChanged(bool isSelected)
		{
			if (isSelected)
			{
				Select();
				_overlaysNavigator.NavigateToOverlayDetails(Filter);
			}
			else
			{
				UnSelect();
				_overlaysNavigator.NavigateBack();
			}
		}

		private void OnTextureSelectionChanged(bool isSelected)
		{
			if (isSelected)
			{
				Select();
			}
			else
			{
				UnSelect();
			}
		}

		public void UnSelect()
		{
			// IsSelected is cleared before the storage call because the storage calls UnSelect on
			// its current item, which is this one. Trace: SetSelected(null) sees _current == this,
			// calls this.UnSelect(), the guard is now false so only the filter and frame are
			// unselected, then the storage sets _current to null.
			if (IsSelected)
			{
				IsSelected = false;
				_selectedMenuItemStorage.SetSelected(null);
			}
			Filter.UnSelect();
			TextureFrame.UnSelect();
		}
	}
}
