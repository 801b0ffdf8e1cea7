using System.Collections.Generic;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.ImageProcessing;
using Common.Localizer.Helpers;
using FenteNo.Filters.Tabs;
using FenteNo.Filters.Tabs.Buttons;
using TalleLin.Core.Overlays.Factories;
using TalleLin.Core.Overlays.Notifiers;
using TalleLin.Core.Templates.Navigation;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Factories;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Navigation;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Tabs;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.Container
{
    /// <summary>
    /// The overlays panel: a frame that opens on the catalogue of categories and goes where the
    /// overlays navigator sends it, with Back to the catalogue.
    /// </summary>
    internal class OverlaysViewModel : TabbedFrameViewModel<BaseOverlaysTabContent>, INavigationItem
    {
        private readonly OverlaysNavigator _overlaysNavigator;
        private readonly OverlaysTabViewModel _overlaysTab;
        private readonly List<ITabButton<BaseOverlaysTabContent>> _tabButtons = [];

        public override string BackTitle => "Overlays".Translate();

        public OverlaysViewModel(IDispatcher uiDispatcher,
                                 OverlaysNavigator overlaysNavigator,
                                 IImageComposerStorage composerStorage,
                                 IOverlaysStorage overlaysStorage,
                                 OverlayCategoryViewModelsFactory overlayCategoryViewModelsFactory,
                                 IOverlaysNotifier overlaysNotifier)
            : base(uiDispatcher, overlaysNavigator, composerStorage)
        {
            _overlaysNavigator = overlaysNavigator;
            _overlaysTab = new OverlaysTabViewModel(overlaysStorage, overlayCategoryViewModelsFactory, overlaysNotifier, uiDispatcher);
        }

        protected override List<ITabButton<BaseOverlaysTabContent>> GetTabButtons() => _tabButtons;

        /// <summary>
        /// The panel has no tab buttons: it always opens on the catalogue.
        /// </summary>
        protected override void SetFirstTab()
        {
            _overlaysNavigator.Navigate(_overlaysTab);
        }

        /// <summary>
        /// Back history ends at the catalogue.
        /// </summary>
        protected override bool NeedClearBackEntries(BaseOverlaysTabContent oldTab, BaseOverlaysTabContent newTab)
        {
            return newTab == _overlaysTab;
        }
    }
}
