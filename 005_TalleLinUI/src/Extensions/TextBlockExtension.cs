/*
 * Attached property that lets any TextBlock take its inlines from a bound sequence. Each non-null
 * new value replaces the block's current inlines, while null leaves them as they are. Only a
 * setter is provided, and the sequence is copied once, so later changes to it are not tracked.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace TalleLin.UI.Extensions
{
    public static class TextBlockExtension
    {
        public static readonly DependencyProperty BindableInlinesProperty = DependencyProperty.RegisterAttached("BindableInlines",
            typeof(IEnumerable<Inline>), typeof(TextBlockExtension), new PropertyMetadata(null, OnInlinesChanged));

        public static void SetBindableInlines(DependencyObject obj, IEnumerable<Inline> value)
        {
            obj.SetValue(BindableInlinesProperty, value);
        }

        private static void OnInlinesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBlock textBlock && e.NewValue != null)
            {
                textBlock.Inlines.Clear();
                textBlock.Inlines.AddRange((IEnumerable<Inline>)e.NewValue);
            }
        }
    }
}
