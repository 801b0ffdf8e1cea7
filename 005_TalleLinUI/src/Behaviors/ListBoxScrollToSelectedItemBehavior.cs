/*
 * Keeps a ListBox's selected item scrolled into view, deferring the scroll while the list is
 * hidden. A selection made while hidden is stored and applied on the next visibility change, and
 * clearing the selection while hidden scrolls back to the top.
 */
using System.Windows;
using System.Windows.Controls;
using Common.MVVM.Helper;
using Microsoft.Xaml.Behaviors;

namespace TalleLin.UI.Behaviors;

public class ListBoxScrollToSelectedItemBehavior : Behavior<ListBox>
{
    private ScrollViewer _scrollViewer;
    /// <summary>
    /// Item waiting to be scrolled into view once the list's visibility changes; null means nothing
    /// is waiting.
    /// </summary>
    private object _comboboxItemToSelect;
    
    protected override void OnAttached()
    {
        base.OnAttached();

        AssociatedObject.SelectionChanged += ListBoxSelectionChanged;
        AssociatedObject.IsVisibleChanged += ListBoxIsVisibleChanged;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();

        AssociatedObject.SelectionChanged -= ListBoxSelectionChanged;
        AssociatedObject.IsVisibleChanged -= ListBoxIsVisibleChanged;
    }

    private void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var listBox = sender as ListBox;
        if (listBox?.SelectedItem is { } selectedItem)
        {
            if (listBox.IsVisible)
            {
                AssociatedObject.ScrollIntoView(selectedItem);
                _comboboxItemToSelect = null;
            }
            else
            {
                _comboboxItemToSelect = selectedItem;
            }
        }
        else if (!listBox.IsVisible)
        {
            // With no selection and the list hidden, the list is reset to the top so it next shows
            // from the start.
            ResetScrollPosition();
        }
    }

    private void ListBoxIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Runs on both showing and hiding, so a waiting item is applied and cleared on whichever
        // change comes first.
        if (_comboboxItemToSelect != null)
        {
            AssociatedObject.ScrollIntoView(_comboboxItemToSelect);
            _comboboxItemToSelect = null;
        }
    }

    private void ResetScrollPosition()
    {
        // The ScrollViewer inside the template is looked up once and cached.
        _scrollViewer ??= UIHelper.FindChild<ScrollViewer>(AssociatedObject);
        _scrollViewer?.ScrollToTop();
        _comboboxItemToSelect = null;
    }
}
