/*
 * Turns keyboard and command input into image selection changes in a gallery laid out as rows of
 * previews. The constructor takes three gallery commands from the shared command mediator and
 * points their execute and can-execute delegates at this class's handlers. Arrow, Home/End and
 * Page keys find a target row from the current image's vertical offset, using a binary search over
 * the row start offsets that SetRowsOffsets supplies. They find the target image inside that row
 * from a horizontal probe offset, then apply the result through the image collection. Until
 * SetRowsOffsets is called, no row is ever found, so offset-based navigation only fills null
 * results. Holding either Shift key switches moves to range or multi-selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.CommandManagers;
using Common.MVVM;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Gallery.Collections;
using FenteNo.DAM.Gallery.Helpers;

namespace FenteNo.DAM.Gallery.ViewModels
{
	public class GalleryNavigationViewModel : ObservableItem
	{
		/// <summary>
		/// Owns the selection state; every navigation result is applied through its SetCurrentItem
		/// and SetCurrentItemWithoutSuperSelection methods.
		/// </summary>
		private readonly GalleryImagesCollection _images;
		/// <summary>
		/// Rows in top-to-bottom order; a position in this list is assumed to match the same
		/// position in _rowsOffsets.
		/// </summary>
		private readonly List<GalleryImagesRowViewModel> _imagesRows;
		private readonly GallerySizesViewModel _sizes;
		private readonly IRightPanelNavigationModel _rightPanelNavigationModel;
		private readonly IPluginManager _pluginManager;
		private readonly IPluginHelper _pluginHelper;
		private readonly IDAMCommandMediatorContainer _mediatorContainer;
		private readonly PanelsVisibilityCommandManager _panelsVisibilityCommands;
		/// <summary>
		/// Ascending start offset of each row, required by the binary search in
		/// GetImagesRowIndexByVerticalOffset; null until SetRowsOffsets runs.
		/// </summary>
		private double[] _rowsOffsets;

		public GalleryImageViewModel SelectedImage => _images.CurrentSelectedImage;

		public GalleryNavigationViewModel(GalleryImagesCollection images, List<GalleryImagesRowViewModel> imagesRows, GallerySizesViewModel sizes, IRightPanelNavigationModel rightPanelNavigationModel, IPluginManager pluginManager, IPluginHelper pluginHelper)
		{
			_images = images;
			_imagesRows = imagesRows;
			_sizes = sizes;
			_rightPanelNavigationModel = rightPanelNavigationModel;
			_pluginManager = pluginManager;
			_pluginHelper = pluginHelper;
			// Both mediators come from the process-wide CommandMediatorContainer singleton, so the
			// three gallery commands assigned below run this instance's handlers.
			_mediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
			var commonContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
			_panelsVisibilityCommands = commonContainer.PanelsVisibilityCommands;
			_mediatorContainer.GalleryCommands.NavigateToSingleImageView.ActionExecute = NavigateToSingleImageViewExecute;
			_mediatorContainer.GalleryCommands.NavigateToSingleImageView.FunctionCanExecute = NavigateToSingleImageViewCanExecute;
			_mediatorContainer.GalleryCommands.NavigateToGalleryView.ActionExecute = NavigateToProjectsViewExecute;
			_mediatorContainer.GalleryCommands.NavigateToGalleryView.FunctionCanExecute = NavigateToProjectsViewCanExecute;
			_mediatorContainer.GalleryCommands.SwitchView.ActionExecute = SwitchViewExecute;
			_mediatorContainer.GalleryCommands.SwitchView.FunctionCanExecute = SwitchViewCanExecute;

			// A null collection skips the subscription, so SelectedImage change notifications are
			// then never raised.
			if (_images != null)
			{
				_images.CurrentImageChanged += OnCurrentImageChanged;
			}
		}

		/// <summary>
		/// SelectedImage is a computed pass-through, so bindings only refresh when this handler
		/// raises PropertyChanged for it.
		/// </summary>
		private void OnCurrentImageChanged(GalleryImageViewModel obj)
		{
			RaisePropertyChanged(nameof(SelectedImage));
		}

		public void UpdateSelected(GalleryImageViewModel image)
		{
			_images.SetCurrentItem(image);
		}

		public void SetRowsOffsets(double[] rowsOffsets)
		{
			_rowsOffsets = rowsOffsets;
		}

		/// <summary>
		/// Enabled only in the Gallery module with a current image; the two null checks read the
		/// same value through SelectedImage and the collection.
		/// </summary>
		private bool NavigateToSingleImageViewCanExecute()
		{
			return NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Gallery) && SelectedImage != null &&
			       _images?.CurrentSelectedImage != null;
		}

		private void NavigateToSingleImageViewExecute()
		{
			_images.CurrentSelectedImage.NavigateToSingleImageViewCommand?.Execute();
		}

		private void NavigateToProjectsViewExecute()
		{
			_panelsVisibilityCommands.ShowProjectsView.Execute();
		}

		/// <summary>
		/// Enabled only while the right panel is visible, in the AdjustView, Develop or Inspector
		/// module, and outside plugin mode as reported by the plugin manager; every other module
		/// returns false.
		/// </summary>
		private bool NavigateToProjectsViewCanExecute()
		{
			var module = NavigationManager.Instance.GetCurrentModule();

			if (_rightPanelNavigationModel.IsRightPanelVisible())
			{
				switch (module)
				{
					case NavigationToViewEnum.AdjustView:
					case NavigationToViewEnum.Develop:
					case NavigationToViewEnum.Inspector:
						return !_pluginManager.IsPluginMode;
				}
			}

			return false;
		}

		private void SwitchViewExecute()
		{
			if (NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Gallery))
			{
				NavigateToSingleImageViewExecute();
			}
			else
			{
				NavigateToProjectsViewExecute();
			}
		}

		private bool SwitchViewCanExecute()
		{
			// Picks the check for whichever branch SwitchViewExecute would take, then also blocks
			// in plugin mode as reported by the plugin helper.
			var canExecute = NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Gallery) ? NavigateToSingleImageViewCanExecute() : NavigateToProjectsViewCanExecute();

			return canExecute && !_pluginHelper.IsPluginMode;
		}

		/// <summary>
		/// Without Shift and with two or more images selected, the collection's SelectPrevious is
		/// used; otherwise the target is found geometrically from the last selected image.
		/// </summary>
		public void OnMoveLeftRequested()
		{
			var currentImage = _images?.LastSelectedImage;

			if (currentImage != null)
			{
				if (IsMultiSelectionModifierPressed() || _images.SelectedCount < 2)
				{
					GetImageToTheLeft(currentImage.VerticalOffset, currentImage.HorizontalOffset, out var row, out var image);
					ChangeImagesSelection(row, image);
				}
				else
				{
					_images.SelectPrevious();
				}
			}
		}

		/// <summary>
		/// With isAfterRemove true, the geometric walk runs even when several images are selected.
		/// </summary>
		public void OnMoveRightRequested(bool isAfterRemove)
		{
			// The Shift state is read once here and used for the skip decision, while the loop
			// condition below reads the keyboard again on each pass.
			var isMultiSelectionModifierPressed = IsMultiSelectionModifierPressed();
			var currentImage = _images?.LastSelectedImage;

			while (currentImage != null)
			{
				if (IsMultiSelectionModifierPressed() || _images.SelectedCount <= 1 || isAfterRemove)
				{
					GetImageToTheRight(currentImage.VerticalOffset, currentImage.HorizontalOffset, out var row, out var image);

					// Without Shift, images that are already multi-selected are stepped over: the
					// loop continues from that image until it reaches one that is not
					// multi-selected or no image at all. A null image breaks the loop here and
					// SetCurrent ignores it.
					if (isMultiSelectionModifierPressed || image?.IsMultiSelected != true)
					{
						ChangeImagesSelection(row, image);
						break;
					}

					currentImage = image;
				}
				else
				{
					_images.SelectNext();
					break;
				}
			}
		}

		/// <summary>
		/// The probe point is the horizontal centre of the current preview; for example offset 300
		/// with width 200 probes 400 in the row above.
		/// </summary>
		public void OnMoveUpRequested()
		{
			var currentImage = _images?.CurrentSelectedImage;

			if (currentImage != null)
			{
				GetImageAbove(currentImage.VerticalOffset, currentImage.HorizontalOffset + currentImage.PreviewWidth / 2, out var rowAbove, out var imageAbove);

				if (IsMultiSelectionModifierPressed())
				{
					var index = GetImagesRowIndexByVerticalOffset(SelectedImage.VerticalOffset);

					if (index >= 0 && index < _imagesRows.Count)
					{
						var currentRow = _imagesRows[index];

						// On the top row, Shift+Up selects from the row's first image to the
						// current one, with setCurrentToFirst true. Past this branch index is
						// above 0, so GetImageAbove has set rowAbove to the previous row and it is
						// not null.
						if (index == 0)
						{
							SetCurrentForRowSelection(currentRow, currentRow.Images.First(), SelectedImage, true, true);
						}
						else if (rowAbove.Images.Any(x => x.IsMultiSelected))
						{
							// When the row above already holds multi-selected images, both calls
							// pass selectRow false; otherwise the next pair passes true.
							SetCurrentForRowSelection(currentRow, currentRow.Images.First(), SelectedImage, false, false);
							SetCurrentForRowSelection(rowAbove, imageAbove, rowAbove.Images.Last(), false, true);
						}
						else
						{
							SetCurrentForRowSelection(currentRow, currentRow.Images.First(), SelectedImage, true, false);
							SetCurrentForRowSelection(rowAbove, imageAbove, rowAbove.Images.Last(), true, true);
						}
					}
				}
				else
				{
					ChangeImagesSelection(rowAbove, imageAbove);
				}
			}
		}

		public void OnMoveDownRequested()
		{
			var currentImage = _images?.CurrentSelectedImage;

			if (currentImage != null)
			{
				GetImageBelow(currentImage.VerticalOffset, currentImage.HorizontalOffset + currentImage.PreviewWidth / 2, out var rowBelow, out var imageBelow);

				if (IsMultiSelectionModifierPressed())
				{
					var index = GetImagesRowIndexByVerticalOffset(SelectedImage.VerticalOffset);

					if (index >= 0 && index < _imagesRows.Count)
					{
						var currentRow = _imagesRows[index];

						// Mirrors OnMoveUpRequested: the bottom row spans from the current image
						// to the row's last image. Past this branch rowBelow is the next row and
						// is not null.
						if (index == _imagesRows.Count - 1)
						{
							SetCurrentForRowSelection(currentRow, SelectedImage, currentRow.Images.Last(), true, false);
						}
						else if (rowBelow.Images.Any(x => x.IsMultiSelected))
						{
							SetCurrentForRowSelection(currentRow, SelectedImage, currentRow.Images.Last(), false, true);
							SetCurrentForRowSelection(rowBelow, rowBelow.Images.First(), imageBelow, false, false);
						}
						else
						{
							SetCurrentForRowSelection(currentRow, SelectedImage, currentRow.Images.Last(), true, true);
							SetCurrentForRowSelection(rowBelow, rowBelow.Images.First(), imageBelow, true, false);
						}
					}
				}
				else
				{
					ChangeImagesSelection(rowBelow, imageBelow);
				}
			}
		}

	    /// <summary>
	    /// Home and End within a row jump to the row's first or last image; an empty row yields
	    /// null and SetCurrent ignores it.
	    /// </summary>
	    public void OnMoveFirstInRowRequested()
	    {
	        var currentImage = _images?.CurrentSelectedImage;

	        if (currentImage != null)
	        {
	            var index = GetImagesRowIndexByVerticalOffset(currentImage.VerticalOffset);

	            if (index >= 0 && index < _imagesRows.Count)
	            {
	                var currentRow = _imagesRows[index];
	                var firstImage = currentRow.Images.FirstOrDefault();

	                ChangeImagesSelection(currentRow, firstImage);
	            }
	        }
	    }

	    public void OnMoveLastInRowRequested()
	    {
	        var currentImage = _images?.CurrentSelectedImage;

	        if (currentImage != null)
	        {
	            var index = GetImagesRowIndexByVerticalOffset(currentImage.VerticalOffset);

	            if (index >= 0 && index < _imagesRows.Count)
	            {
	                var currentRow = _imagesRows[index];
	                var lastImage = currentRow.Images.LastOrDefault();

	                ChangeImagesSelection(currentRow, lastImage);
	            }
	        }
	    }

	    /// <summary>
	    /// Jumps to the first image of the first row; runs only while a current image exists.
	    /// </summary>
	    public void OnMoveFirstRequested()
	    {
	        if (_images?.CurrentSelectedImage != null)
	        {
	            var firstRow = _imagesRows.FirstOrDefault();

	            if (firstRow != null)
	            {
	                var firstImage = firstRow.Images.FirstOrDefault();

	                ChangeImagesSelection(firstRow, firstImage);
	            }
	        }
	    }

	    public void OnMoveLastRequested()
	    {
	        if (_images?.CurrentSelectedImage != null)
	        {
	            var lastRow = _imagesRows.LastOrDefault();

	            if (lastRow != null)
	            {
	                var lastImage = lastRow.Images.LastOrDefault();

	                ChangeImagesSelection(lastRow, lastImage);
	            }
	        }
	    }

		/// <summary>
		/// Page moves probe the centre of the current preview and are dropped if they land on the
		/// same image or on nothing.
		/// </summary>
		public void OnMovePageUpRequested()
		{
			var currentImage = _images?.CurrentSelectedImage;

			if (currentImage != null)
			{
				var horizontalOffset = currentImage.HorizontalOffset + currentImage.PreviewWidth / 2;

				GetImageAboveToPage(currentImage.VerticalOffset, horizontalOffset, out var row, out var image);

				if (!ReferenceEquals(image, SelectedImage) && image != null)
				{
					ChangeImagesSelection(row, image);
				}
			}
		}

		public void OnMovePageDownRequested()
		{
			var currentImage = _images?.CurrentSelectedImage;

			if (currentImage != null)
			{
				var horizontalOffset = currentImage.HorizontalOffset + currentImage.PreviewWidth / 2;

				GetImageBelowToPage(currentImage.VerticalOffset, horizontalOffset, out var row, out var image);

				if (!ReferenceEquals(image, SelectedImage) && image != null)
				{
					ChangeImagesSelection(row, image);
				}
			}
		}

		/// <summary>
		/// Number of whole rows a page move jumps, derived from the gallery height and the image
		/// size.
		/// </summary>
		private int GetCountRowsInScreen()
		{
			return TilePanelCalculator.GetCountRowsInScreen(_sizes.GalleryHeight, _sizes.ImageSize);
		}

		/// <summary>
		/// Multi-selection is applied only when Shift is held and the right panel is visible;
		/// otherwise Shift moves behave like plain moves.
		/// </summary>
		private void ChangeImagesSelection(GalleryImagesRowViewModel row, GalleryImageViewModel image)
		{
			if (IsMultiSelectionModifierPressed() && _rightPanelNavigationModel.IsRightPanelVisible())
			{
				SetCurrentForMultiSelection(row, image);
			}
			else
			{
				SetCurrent(row, image);
			}
		}

		private void GetImageToTheRight(double verticalOffset, double horizontalOffset, out GalleryImagesRowViewModel row, out GalleryImageViewModel image)
		{
			row = null;
			image = null;

			var index = GetImagesRowIndexByVerticalOffset(verticalOffset);

			if (index >= 0)
			{
				row = _imagesRows[index];

				// Looks for the next image to the right of the current horizontal offset in the
				// same row; on a miss, wraps to the first image of the next row unless this is the
				// last row.
				image = _imagesRows[index].GetFirstImageAfterOffset(horizontalOffset);

				if (image == null && index < _imagesRows.Count - 1)
				{
					row = _imagesRows[index + 1];

					image = _imagesRows[index + 1].Images.FirstOrDefault();
				}
			}
		}

		private void GetImageToTheLeft(double verticalOffset, double horizontalOffset, out GalleryImagesRowViewModel row, out GalleryImageViewModel image)
		{
			row = null;
			image = null;

			var index = GetImagesRowIndexByVerticalOffset(verticalOffset);

			if (index >= 0)
			{
				row = _imagesRows[index];

				image = _imagesRows[index].GetLastImageBeforeOffset(horizontalOffset);

				// Wraps to the last image of the previous row when nothing lies to the left,
				// except on the first row, where the result stays null.
				if (image == null && index > 0)
				{
					row = _imagesRows[index - 1];

					image = _imagesRows[index - 1].Images.LastOrDefault();
				}
			}
		}

		private void GetImageAbove(double verticalOffset, double horizontalOffset, out GalleryImagesRowViewModel row, out GalleryImageViewModel image)
		{
			row = null;
			image = null;

			var index = GetImagesRowIndexByVerticalOffset(verticalOffset);

			// From the top row there is no row above, so the move falls back to the last image
			// before the probe in the same row.
			if (index > 0)
			{
				row = _imagesRows[index - 1];

				image = _imagesRows[index - 1].GetImageAtOffset(horizontalOffset);
			}
			else if (index == 0 && _imagesRows.Count > 0)
			{
				row = _imagesRows[index];

				image = _imagesRows[index].GetLastImageBeforeOffset(horizontalOffset);
			}
		}

		private void GetImageBelow(double verticalOffset, double horizontalOffset, out GalleryImagesRowViewModel row, out GalleryImageViewModel image)
		{
			row = null;
			image = null;

			var index = GetImagesRowIndexByVerticalOffset(verticalOffset);

			// From the bottom row the fallback is the first image after the probe in the same row.
			// An index of -1 satisfies the first test, so while offsets are missing and two or
			// more rows exist this picks row 0.
			if (index < _imagesRows.Count - 1)
			{
				row = _imagesRows[index + 1];

				image = _imagesRows[index + 1].GetImageAtOffset(horizontalOffset);
			}
			else if (index == _imagesRows.Count - 1)
			{
				row = _imagesRows[index];

				image = _imagesRows[index].GetFirstImageAfterOffset(horizontalOffset);
			}
		}

		private void GetImageAboveToPage(double verticalOffset, double horizontalOffset, out GalleryImagesRowViewModel row, out GalleryImageViewModel image)
		{
			var index = GetImagesRowIndexByVerticalOffset(verticalOffset);
			var countRows = GetCountRowsInScreen();

			// Example with countRows 5: index 7 goes to row 2, index 3 clamps to row 0, and index
			// 0 moves left within row 0.
			if (index - countRows >= 0)
			{
				row = _imagesRows[index - countRows];

				image = _imagesRows[index - countRows].GetImageAtOffset(horizontalOffset);
			}
			else if (index == 0)
			{
				row = _imagesRows[index];

				image = _imagesRows[index].GetLastImageBeforeOffset(horizontalOffset);
			}
			else
			{
				// Also reached when the index is -1, which reads row 0.
				row = _imagesRows[0];

				image = _imagesRows[0].GetImageAtOffset(horizontalOffset);
			}
		}

		/// <summary>
		/// Example with 10 rows and countRows 5: index 2 goes to row 7, index 6 clamps to row 9,
		/// and index 9 moves right within the last row.
		/// </summary>
		private void GetImageBelowToPage(double verticalOffset, double horizontalOffset, out GalleryImagesRowViewModel row, out GalleryImageViewModel image)
		{
			var index = GetImagesRowIndexByVerticalOffset(verticalOffset);
			var countRows = GetCountRowsInScreen();

			if (index + countRows < _imagesRows.Count)
			{
				row = _imagesRows[index + countRows];

				image = _imagesRows[index + countRows].GetImageAtOffset(horizontalOffset);
			}
			else if (index == _imagesRows.Count - 1)
			{
				row = _imagesRows[index];

				image = _imagesRows[index].GetFirstImageAfterOffset(horizontalOffset);
			}
			else
			{
				row = _imagesRows[_imagesRows.Count - 1];

				image = _imagesRows[_imagesRows.Count - 1].GetImageAtOffset(horizontalOffset);
			}
		}

		private int GetImagesRowIndexByVerticalOffset(double verticalOffset)
		{
			if (_rowsOffsets != null)
			{
				// BinarySearch returns the match index, or the bitwise complement of the first
				// larger element's index on a miss.
				var index = Array.BinarySearch(_rowsOffsets, verticalOffset);

				if (index < 0)
				{
					// ~index - 1 is the last row starting at or above the offset. With offsets
					// [0,120,250] and 130, the search gives ~2, so the row is 1. Offsets before
					// the first row give -1.
					index = ~index - 1;
				}

				// The range check uses the offsets array length, not _imagesRows.Count, so both
				// lists must stay the same length.
				if (index >= 0 && index < _rowsOffsets.Length)
				{
					return index;
				}
			}

			return -1;
		}

		private void SetCurrent(GalleryImagesRowViewModel row, GalleryImageViewModel image)
		{
			if (image != null)
			{
				_images.SetCurrentItem(image);
			}
		}

		private void SetCurrentForMultiSelection(GalleryImagesRowViewModel row, GalleryImageViewModel image)
		{
			if (image != null)
			{
				// The collection's LastSelectedImage is passed along with the target image to
				// SetCurrentItemWithoutSuperSelection.
				_images.SetCurrentItemWithoutSuperSelection(image, _images.LastSelectedImage);
			}
		}

		/// <summary>
		/// Does nothing unless both range ends exist; the row, range ends and both flags go
		/// straight to the collection.
		/// </summary>
		private void SetCurrentForRowSelection(GalleryImagesRowViewModel row, GalleryImageViewModel first, GalleryImageViewModel last, bool selectRow, bool setCurrentToFirst)
		{
			if (first != null && last != null)
			{
				_images.SetCurrentItemWithoutSuperSelection(row, first, last, selectRow, setCurrentToFirst);
			}
		}

		/// <summary>
		/// Reads the live state of either Shift key through WPF Keyboard at call time, not the
		/// state when the key event was raised.
		/// </summary>
		private static bool IsMultiSelectionModifierPressed()
		{
			return Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
		}
	}
}
