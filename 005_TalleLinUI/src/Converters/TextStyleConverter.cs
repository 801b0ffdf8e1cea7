/*
 * Splits a bound text into a list of Runs, highlighting each occurrence of the parameter string.
 * Matches are demi-bold in the special brush and the other text is normal in the common brush.
 * Matching is ordinal, so it is case-sensitive.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace TalleLin.UI.Converters
{
    internal class TextStyleConverter : IValueConverter
    {
        private readonly Brush _specialBrush =
            (SolidColorBrush)new BrushConverter().ConvertFromString("#FFD242");

        private readonly Brush _commonBrush =
            (SolidColorBrush)new BrushConverter().ConvertFromString("#C4C4C4");

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var displayText = value as string;
            var searchedText = parameter as string;
            var inlines = new List<Inline>();

            // Empty text or an empty search string gives an empty inline list.
            if (string.IsNullOrEmpty(displayText) || string.IsNullOrEmpty(searchedText))
                return inlines;

            // Each pass consumes a leading match, the text before the next match plus that match,
            // or the whole rest. For example, "abcab" searched for "ab" gives "ab", then "c", then
            // "ab".
            while (!string.IsNullOrEmpty(displayText))
            {
                var searchedIndex = displayText.IndexOf(searchedText, StringComparison.Ordinal);
                if (searchedIndex != -1)
                {
                    if (searchedIndex == 0)
                    {
                        inlines.Add(new Run(searchedText)
                        { FontWeight = FontWeights.DemiBold, Foreground = _specialBrush });
                        displayText = displayText.Substring(searchedText.Length);
                    }
                    else
                    {
                        var firstPartText = displayText.Substring(0, searchedIndex);
                        inlines.Add(new Run(firstPartText)
                        { FontWeight = FontWeights.Normal, Foreground = _commonBrush });
                        inlines.Add(new Run(searchedText)
                        { FontWeight = FontWeights.DemiBold, Foreground = _specialBrush });
                        // Matches don't overlap, because the search resumes after the end of the
                        // previous match.
                        displayText = displayText.Substring(firstPartText.Length + searchedText.Length);
                    }
                }
                else
                {
                    inlines.Add(new Run(displayText) { FontWeight = FontWeights.Normal, Foreground = _commonBrush });
                    displayText = null;
                }
            }

            return inlines;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
