/*
 * Turns hover and thumb dragging on an EffectSlider into one on/off signal by running the bound
 * ManipulationCommand with true or false. The pointer entering or a drag starting sends true.
 * Leaving while dragging sends nothing; OnDragCompleted sends false once the drag ends with the
 * pointer outside. False therefore follows only when both hover and drag are over. If no thumb is
 * found at attach time, only the hover events report.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
using Prism.Commands;
using Common.Filters.UserControls;

namespace FenteNo.Filters.Behaviors
{
    public class SliderManipulationBehavior : Behavior<EffectSlider>
    {
        public static readonly DependencyProperty ManipulationCommandProperty = DependencyProperty.Register(
            nameof(ManipulationCommand),
            typeof(DelegateCommand<bool?>),
            typeof(SliderManipulationBehavior)
        );

        private Thumb _thumb;

        public DelegateCommand<bool?> ManipulationCommand
        {
            get => (DelegateCommand<bool?>)GetValue(ManipulationCommandProperty);
            set => SetValue(ManipulationCommandProperty, value);
        }

        protected override void OnAttached()
        {
            // The template is built before SliderThumb is read, so the thumb can be found even
            // before the control has loaded; a null thumb would leave drag events unsubscribed.
            AssociatedObject.ApplyTemplate();
            AssociatedObject.MouseEnter += OnMouseEnter;
            AssociatedObject.MouseLeave += OnMouseLeave;

            _thumb = AssociatedObject.SliderThumb;
            
            if (_thumb != null)
            {
                _thumb.DragStarted += OnDragStarted;
                _thumb.DragCompleted += OnDragCompleted;
            }
        }

        protected override void OnDetaching()
        {
            AssociatedObject.MouseEnter -= OnMouseEnter;
            AssociatedObject.MouseLeave -= OnMouseLeave;

            if (_thumb != null)
            {
                _thumb.DragStarted -= OnDragStarted;
                _thumb.DragCompleted -= OnDragCompleted;
            }
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            // While the thumb is dragging, the pointer can leave without ending manipulation; the
            // false is sent later by OnDragCompleted.
            if (_thumb == null || !_thumb.IsDragging)
            {
                ManipulationCommand?.Execute(false);
            }
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            ManipulationCommand?.Execute(true);
        }

        private void OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // If the pointer is still over the slider, manipulation continues as hover, and
            // OnMouseLeave sends the false later.
            if (!AssociatedObject.IsMouseOver)
            {
                ManipulationCommand?.Execute(false);
            }
        }

        private void OnDragStarted(object sender, DragStartedEventArgs e)
        {
            ManipulationCommand?.Execute(true);
        }
    }
}
