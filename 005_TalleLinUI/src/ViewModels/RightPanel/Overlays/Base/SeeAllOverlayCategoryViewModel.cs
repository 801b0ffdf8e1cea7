/*
 * Adds to a category view model a command, built on first use, that asks the tabs factory for this
 * category's details tab and hands that tab to the layers navigator. The base class supplies
 * CategoryModel and the overlay list.
 */
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using TalleLin.Core.Overlays.Models;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Factories;
using TalleLin.UI.ViewModels.RightPanel.Templates.Navigation;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.Base
{
    /// <summary>
    /// A category shown in the catalogue with a "see all" link that opens the category's details
    /// tab.
    /// </summary>
    public abstract class SeeAllOverlayCategoryViewModel : BaseOverlayCategoryViewModel
    {
        private readonly ILayersTabNavigator _overlaysNavigator;
        private readonly OverlayTabsFactory _categoryDetailsFactory;
        private DelegateCommand _seeAllCommand;

        /// <summary>
        /// The command is created on the first read and stored, so every later read returns the
        /// same instance.
        /// </summary>
        public ICommand SeeAllCommand => _seeAllCommand ??= new DelegateCommand(OnSeeAll);

        protected SeeAllOverlayCategoryViewModel(IOverlayCategoryModel categoryModel,
                                                 OverlayViewModelsFactory overlayViewModelsFactory,
                                                 ILayersTabNavigator overlaysNavigator,
                                                 OverlayTabsFactory categoryDetailsFactory,
                                                 IEventAggregator eventAggregator)
            : base(categoryModel, overlayViewModelsFactory, eventAggregator)
        {
            _overlaysNavigator = overlaysNavigator;
            _categoryDetailsFactory = categoryDetailsFactory;
        }

        private void OnSeeAll()
        {
            // Each run builds a new details tab. Whether the details are kept or rebuilt depends
            // on the category's overlay type, as chosen in OverlayTabsFactory.
            _overlaysNavigator.Navigate(_categoryDetailsFactory.CreateCategoryDetailsTab(CategoryModel));
        }
    }
}
