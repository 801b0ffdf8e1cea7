/*
 * Builds the menu entries for choosing how raw and JPG pairs are displayed, with one item per
 * option. All items share one command, and the currently selected option is checked. Each header
 * comes from the enum value's description, translated.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Common.Infrastructure.Common.Extensions;
using Common.Localizer.Helpers;
using Prism.Commands;
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.TopMenu.Factories
{
    internal static class RawJpgPairDisplayOptionsFactory
    {
        /// <summary>
        /// Returns the items in a fixed order: RawOnly, JpgOnly, Both. For example, passing RawOnly
        /// as selectedOption checks only the first item.
        /// </summary>
        internal static IEnumerable<MenuItem> GetRawJpgPairDisplayOptions(
            DelegateCommand<RawJpgPairDisplayOptions?> command,
            RawJpgPairDisplayOptions selectedOption)
        {
            return new List<MenuItem>
            {
                CreateRawJpgPairDisplayOptionMenuItem(command, RawJpgPairDisplayOptions.RawOnly, selectedOption),
                CreateRawJpgPairDisplayOptionMenuItem(command, RawJpgPairDisplayOptions.JpgOnly, selectedOption),
                CreateRawJpgPairDisplayOptionMenuItem(command, RawJpgPairDisplayOptions.Both, selectedOption),
            };
        }

        private static MenuItem CreateRawJpgPairDisplayOptionMenuItem(
            System.Windows.Input.ICommand command,
            RawJpgPairDisplayOptions rawJpgPairDisplayOption,
            RawJpgPairDisplayOptions selectedOption,
            string inputGestureText = "")
        {
            // Each item passes its own option as CommandParameter, so the shared command learns
            // which entry was clicked. inputGestureText defaults to empty, so no shortcut text is
            // shown.
            return new MenuItem
            {
                InputGestureText = inputGestureText,
                Header = rawJpgPairDisplayOption.GetDescription().Translate(),
                IsChecked = rawJpgPairDisplayOption == selectedOption,
                Command = command,
                CommandParameter = rawJpgPairDisplayOption
            };
        }
    }
}
