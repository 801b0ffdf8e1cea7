#nullable disable
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Prism.Events;
using TalleLin.UI.Views.Controls.StudioLight;
using TalleLin.UI.ViewModels.Modes;

namespace TalleLin.UI.Views.Modes
{
    /// <summary>
    /// Interaction logic for StudioLightView.xaml
    /// </summary>
    public partial class StudioLightView : UserControl
    {
        public StudioLightView(IImageView imageView, IRenderManager renderManager, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            // Each view builds its own view model, so one is never shared between views.
            DataContext = new StudioLightViewModel(imageView, renderManager, eventAggregator);
        }
        
        //because we don't use the lumisoity with filter logic, we have to manually pass mouse wheel events to image viewer so we can zoom in and out
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);

            // A new args object is built because a routed event's args cannot be raised again with
            // a different RoutedEvent.
            MouseWheelEventArgs eventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);

            //the imageView manually catches it and forwards it to child control
            eventArgs.RoutedEvent = UIElement.PreviewMouseWheelEvent;
            
            (imageView.Content as UIElement)?.RaiseEvent(eventArgs);
        }

        /// <summary>
        /// A click on the image goes to the view model, which adds a light spot there.
        /// </summary>
        private void OnImageMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ((StudioLightViewModel)DataContext).MouseLeftButtonDownCommand.Execute(e);
        }
    }
}
