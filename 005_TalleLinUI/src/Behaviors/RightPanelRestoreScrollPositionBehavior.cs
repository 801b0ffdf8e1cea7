/*
 * Gives each EditsViewModel its own scroll position in a shared scroll viewer. When Model switches
 * from one EditsViewModel to another, the old model receives the current vertical offset and the
 * new model's saved offset is applied at Loaded priority.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Common.UI.Controls.ScrollViewers;
using Microsoft.Xaml.Behaviors;
using FenteNo.RightPanel.ViewModels.Tabs;
using System.Collections.Specialized;

namespace TalleLin.UI.Behaviors;

internal class RightPanelRestoreScrollPositionBehavior : Behavior<InertedScrollViewer>
{
    public static readonly DependencyProperty ModelProperty =
        DependencyProperty.Register("Model", typeof(object), typeof(RightPanelRestoreScrollPositionBehavior), new PropertyMetadata(OnModelChanged));

    public object Model
    {
        get => (INotifyCollectionChanged)GetValue(ModelProperty);
        set => SetValue(ModelProperty, value);
    }

    /// <summary>
    /// Nothing happens on the first assignment or when either side is not an EditsViewModel, so the
    /// viewer keeps its current offset then.
    /// </summary>
    private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is RightPanelRestoreScrollPositionBehavior behavior)
        {
            var oldModel = e.OldValue as EditsViewModel;
            if (oldModel != null)
            {
                if (e.NewValue is not EditsViewModel newModel)
                {
                    return;
                }

                var scrollViewer = behavior.AssociatedObject;
                oldModel.ScrollPosition = scrollViewer.VerticalOffset;
                // Deferred so the restore runs after the new model's content has been laid out;
                // scrolling at once would use the old content's extent.
                scrollViewer.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action)(() =>
                {
                    scrollViewer.FastScrollToVerticalOffset(newModel.ScrollPosition, false);
                }));
            }
        }
    }
}
