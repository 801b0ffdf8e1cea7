/*
 * Opens an overlay's details tab from its filter model alone. The overlay filter factory and the
 * event aggregator that the tab needs come from this factory's own constructor.
 */
using BravoRix.Filters.Models.Filters;
using Prism.Events;
using TalleLin.Core.Filters.Factories;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Tabs;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.Factories
{
    /// <summary>
    /// Builds the details tab of an overlay placed on the image.
    /// </summary>
    public class OverlayDetailsFactory
    {
        private readonly IOverlayFilterFactory _overlayFilterFactory;
        private readonly IEventAggregator _eventAggregator;

        public OverlayDetailsFactory(IOverlayFilterFactory overlayFilterFactory, IEventAggregator eventAggregator)
        {
            _overlayFilterFactory = overlayFilterFactory;
            _eventAggregator = eventAggregator;
        }

        public OverlayDetailsTabViewModel CreateOverlayDetailsTab(OverlayFilterModel filter)
        {
            // Nothing is cached, so two calls for the same filter give two separate tab view
            // models.
            return new OverlayDetailsTabViewModel(filter, _overlayFilterFactory, _eventAggregator);
        }
    }
}
