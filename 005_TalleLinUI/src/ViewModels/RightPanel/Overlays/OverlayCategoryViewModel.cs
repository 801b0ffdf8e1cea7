/*
 * Concrete category view model for ordinary overlay categories. It adds no behavior of its own and
 * only forwards its dependencies to SeeAllOverlayCategoryViewModel. It passes them in a different
 * order, with the view model factory before the navigator and the tabs factory, as the base
 * constructor takes them.
 */
using TalleLin.Core.Overlays.Models;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Factories;
using TalleLin.UI.ViewModels.RightPanel.Templates.Navigation;
using Prism.Events;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays
{
    internal class OverlayCategoryViewModel : SeeAllOverlayCategoryViewModel
    {
        public OverlayCategoryViewModel(IOverlayCategoryModel categoryModel,
                                        OverlayTabsFactory categoryDetailsFactory,
                                        ILayersTabNavigator overlaysNavigator,
                                        OverlayViewModelsFactory overlayViewModelsFactory,
                                        IEventAggregator eventAggregator)
                                            : base(categoryModel, overlayViewModelsFactory, overlaysNavigator, categoryDetailsFactory, eventAggregator)
        {
        }
    }
}
