/*
 * Extends TextBlock with a bindable collection of Inline elements that is mirrored into the
 * block's own Inlines. When the property changes, the callback detaches from the old collection,
 * clears the block, copies in the new collection and subscribes to its change notifications. After
 * that, each Add appends a new inline and each Reset clears the block.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace TalleLin.UI.Extensions
{
    /// <summary>
    /// BindableTextBlock class
    /// </summary>
    public class BindableTextBlock : TextBlock
    {
        /// <summary>
        /// InlineList property
        /// </summary>
        public static readonly DependencyProperty InlineListProperty = DependencyProperty.Register(nameof(InlineList), typeof(ObservableCollection<Inline>),
                typeof(BindableTextBlock), new UIPropertyMetadata(null, OnPropertyChanged));

        /// <summary>
        /// InlineList
        /// </summary>
        public ObservableCollection<Inline> InlineList
        {
            get => (ObservableCollection<Inline>)GetValue(InlineListProperty);
            set => SetValue(InlineListProperty, value);
        }

        private static void OnPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static, so the block is recovered from sender, and the handler that
            // gets attached belongs to that particular block.
            if (sender is BindableTextBlock textBlock)
            {
                if (e.OldValue is ObservableCollection<Inline> oldCollection)
                {
                    oldCollection.CollectionChanged -= textBlock.InlineCollectionChanged;
                    // Clearing happens only when the old value was a collection. A first
                    // assignment therefore keeps any inlines already in the block, while setting
                    // null after a collection leaves the block empty.
                    textBlock.Inlines.Clear();
                }
                if (e.NewValue is ObservableCollection<Inline> collection)
                {
                    textBlock.Inlines.AddRange(collection);
                    // The previous collection is unsubscribed above, so only the current one
                    // keeps adding to this block.
                    collection.CollectionChanged += textBlock.InlineCollectionChanged;
                }
            }
        }

        private void InlineCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Reset are mirrored; the other actions leave Inlines unchanged.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        // Only the last of the new items is taken, and it is always appended at
                        // the end regardless of e.NewStartingIndex. For a single
                        // ObservableCollection.Add, Count is 1, so index is 0.
                        int index = e.NewItems.Count - 1;
                        if (e.NewItems[index] is Inline inline)
                        {
                            Inlines.Add(inline);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    Inlines.Clear();
                    break;
            }
        }
    }
}
