/*
 * Plain category details view model that adds nothing to its base class and only passes the
 * category model, overlay view model factory and event aggregator through to it.
 */
using Prism.Events;
using TalleLin.Core.Overlays.Models;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.Factories
{
    internal class OverlayCategoryDetailsViewModel : BaseOverlayCategoryViewModel
    {
        public OverlayCategoryDetailsViewModel(IOverlayCategoryModel categoryModel, OverlayViewModelsFactory overlayViewModelsFactory, IEventAggregator eventAggregator)
            : base(categoryModel, overlayViewModelsFactory, eventAggregator)
        {
        }
    }
}
