/*
 * Shows bound items as draggable spots on a Canvas and tracks which one is selected. Each item is
 * wrapped in a Border that carries an ElementMouseDragBehavior and a ContentPresenter showing the
 * item through ItemTemplate. When a container is prepared, the three path properties name item
 * members that are bound two-way to the behavior's IsDragging and Position and to the container's
 * IsSelected. Set the paths before items are generated, because the bindings are only made during
 * container preparation. A left-button press selects the item under the pointer before the press
 * reaches the item's own container.
 */
using TalleLin.UI.Behaviors;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace TalleLin.UI.Views.Controls.StudioLight
{
    public class StudioLightSpotsControl : Selector
    {
        public StudioLightSpotsControl()
        {
        }

        public static readonly DependencyProperty IsDraggingPropertyPathProperty = DependencyProperty.Register("IsDraggingPropertyPath", typeof(string), typeof(StudioLightSpotsControl));

        public static readonly DependencyProperty PositionPropertyPathProperty = DependencyProperty.Register("PositionPropertyPath", typeof(string), typeof(StudioLightSpotsControl));

        public static readonly DependencyProperty IsSelectedPropertyPathProperty = DependencyProperty.Register("IsSelectedPropertyPath", typeof(string), typeof(StudioLightSpotsControl));

        public string IsDraggingPropertyPath
        {
            get => (string)GetValue(IsDraggingPropertyPathProperty);
            set => SetValue(IsDraggingPropertyPathProperty, value);
        }

        public string PositionPropertyPath
        {
            get => (string)GetValue(PositionPropertyPathProperty);
            set => SetValue(PositionPropertyPathProperty, value);
        }

        public string IsSelectedPropertyPath
        {
            get => (string)GetValue(IsSelectedPropertyPathProperty);
            set => SetValue(IsSelectedPropertyPathProperty, value);
        }

        public override void OnApplyTemplate()
        {
            // The Canvas panel is forced each time the template is applied, replacing any
            // ItemsPanel set in markup.
            this.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(Canvas)));
            base.OnApplyTemplate();
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            var border = new Border();
            // ItemTemplate is read once, when the container is created, so later changes to
            // ItemTemplate do not reach containers that already exist.
            border.Child = new ContentPresenter
            {
                ContentTemplate = ItemTemplate,
            };

            Interaction.GetBehaviors(border).Add(new ElementMouseDragBehavior());
            // A path-less Binding makes Content follow the presenter's inherited DataContext,
            // which the items control sets on the Border to the item it shows.
            BindingOperations.SetBinding(border.Child, ContentPresenter.ContentProperty, new Binding());

            return border;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject container, object item)
        {
            // Relies on the behavior added in GetContainerForItemOverride being present on the
            // container.
            var behavior = Interaction.GetBehaviors(container)
                .OfType<ElementMouseDragBehavior>()
                .First();

            // Each path is resolved against the container's DataContext, the item, and a null or
            // empty path leaves that property unbound.
            if (!string.IsNullOrEmpty(IsDraggingPropertyPath))
            {
                BindingOperations.SetBinding(behavior, ElementMouseDragBehavior.IsDraggingProperty, new Binding(IsDraggingPropertyPath)
                {
                    Mode = BindingMode.TwoWay,
                });
            }
            if (!string.IsNullOrEmpty(PositionPropertyPath))
            {
                BindingOperations.SetBinding(behavior, ElementMouseDragBehavior.PositionProperty, new Binding(PositionPropertyPath)
                {
                    Mode = BindingMode.TwoWay,
                });
            }
            if (!string.IsNullOrEmpty(IsSelectedPropertyPath))
            {
                // IsSelected on the Border is two-way, so selecting a spot writes back to the item
                // and the item can select its own spot.
                BindingOperations.SetBinding(container, Selector.IsSelectedProperty, new Binding(IsSelectedPropertyPath)
                {
                    Mode = BindingMode.TwoWay,
                });
            }

            base.PrepareContainerForItemOverride(container, item);
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Preview events tunnel from the outer element inward, so the selection is set before
            // the item's container handles the press.
            if (e.OriginalSource is UIElement element)
            {
                // ContainerFromElement walks up from the hit element to a container owned by this
                // control; a press on empty canvas finds none and leaves the selection as it was.
                if (ContainerFromElement(element) is UIElement container)
                {
                    SelectedItem = ItemContainerGenerator.ItemFromContainer(container);
                }
            }

            base.OnPreviewMouseLeftButtonDown(e);
        }
    }
}
