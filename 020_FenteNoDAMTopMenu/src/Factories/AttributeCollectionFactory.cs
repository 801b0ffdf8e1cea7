/*
 * Builds the WPF menu items for setting an image's colour label, flag and star rating. Each item
 * is bound to the command the caller passes in and carries its enum value or rating as the
 * CommandParameter, so one command serves the whole list. Headers are translated, and
 * InputGestureText shows the shortcut key next to each entry. The three internal methods return
 * fixed lists in display order, and the private helpers build the single items.
 */
using Common.Infrastructure.Common.Extensions;
using Prism.Commands;
using FenteNo.DAM.Infrastructure.Enums;
using static Common.Localizer.Helpers.TranslatorExtension;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenteNo.DAM.TopMenu.Factories
{
	internal class AttributeCollectionFactory
	{

		#region Interna methods

		/// <summary>
		/// The CommandParameter on each item is the enum value, which the command receives as
		/// ImageColorType. Uncolored and Purple get an empty gesture text.
		/// </summary>
		internal IEnumerable<MenuItem> GetColorCollection(DelegateCommand<ImageColorType?> command)
		{
			return new List<MenuItem>
			{
				CreateSetColorMenuItem(command, ImageColorType.Uncolored),
				CreateSetColorMenuItem(command, ImageColorType.Blue, "6"),
				CreateSetColorMenuItem(command, ImageColorType.Green, "7"),
				CreateSetColorMenuItem(command, ImageColorType.Yellow, "8"),
				CreateSetColorMenuItem(command, ImageColorType.Red, "9"),
				CreateSetColorMenuItem(command, ImageColorType.Purple),
			};
		}

		/// <summary>
		/// Returns the Flagged, Rejected and Unmarked items in that order, with P, X and U as their
		/// shortcut texts.
		/// </summary>
		internal IEnumerable<MenuItem> GetFlagCollection(DelegateCommand<ImageFlagType?> command)
		{
			return new List<MenuItem>
			{
				CreateSetFlagMenuItem(command, ImageFlagType.Flagged, "P"),
				CreateSetFlagMenuItem(command, ImageFlagType.Rejected, "X"),
				CreateSetFlagMenuItem(command, ImageFlagType.Unmarked, "U"),
			};
		}


		/// <summary>
		/// The list is typed as FrameworkElement because it also holds a Separator, which divides
		/// the "None" entry from the one-to-five-star entries.
		/// </summary>
		internal IEnumerable<FrameworkElement> GetRatingCollection(DelegateCommand<int?> command)
		{
			return new List<FrameworkElement>
			{
				CreateRatingMenuItem(command, 0),
				new Separator(),
				CreateRatingMenuItem(command, 1),
				CreateRatingMenuItem(command, 2),
				CreateRatingMenuItem(command, 3),
				CreateRatingMenuItem(command, 4),
				CreateRatingMenuItem(command, 5),
			};
		}
		#endregion

		#region Private methods
		private static MenuItem CreateSetColorMenuItem(ICommand command, ImageColorType colorType, string inputGestureText = "")
		{
			return new MenuItem()
			{
				Header = Translate(colorType.ToString()),
				InputGestureText = inputGestureText,
				Command = command,
				CommandParameter = colorType
			};
		}

		/// <summary>
		/// The header comes from the enum's description text, not its name, before it is
		/// translated.
		/// </summary>
		private static MenuItem CreateSetFlagMenuItem(ICommand command, ImageFlagType imageFlagType, string inputGestureText)
		{
			return new MenuItem()
			{
				Header = Translate(imageFlagType.GetDescription()),
				InputGestureText = inputGestureText,
				Command = command,
				CommandParameter = imageFlagType
			};
		}

		private MenuItem CreateRatingMenuItem(ICommand command, int? rating)
		{
			// Only a positive rating starts from an empty string; 0 and null both get the
			// translated "None". Null gets it because the lifted comparison null > 0 is false.
			var ratingString = rating > 0 ? string.Empty : Translate("None");
			// Adds one star per rating point. For rating 3 the header becomes "★★★" and the
			// gesture text "3". For rating 0 or null the loop does not run.
			for (var i = 0; i < rating; i++)
			{
				ratingString += "★";
			}

			return new MenuItem()
			{
				Header = ratingString,
				InputGestureText = $"{rating}",
				Command = command,
				CommandParameter = rating
			};
		}
		#endregion
	}
}
