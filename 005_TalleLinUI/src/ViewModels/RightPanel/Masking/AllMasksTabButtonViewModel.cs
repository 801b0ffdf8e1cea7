/*
 * Backs the masking panel's button for the all-masks tab. It holds the tab view model passed to
 * its constructor and hands it back from GetTab, and IsChecked is a plain stored flag.
 */
using FenteNo.Filters.Tabs.Buttons;
using TalleLin.UI.ViewModels.RightPanel.Masking.Tabs;
using Common.Infrastructure.ImageProcessing.Layers;

namespace TalleLin.UI.ViewModels.RightPanel.Masking
{
    /// <summary>
    /// The masking panel's button of the all-masks tab, the panel's first and default tab.
    /// </summary>
    public class AllMasksTabButtonViewModel : ITabButton<AllMasksTabViewModel>
    {
        /// <summary>
        /// Set once in the constructor. If null was passed, GetTab returns null.
        /// </summary>
        private readonly AllMasksTabViewModel _tabViewModel;
        public string TabButtonName { get; }
        public bool IsChecked { get; set; }

        public AllMasksTabButtonViewModel(AllMasksTabViewModel tabViewModel)
        {
            _tabViewModel = tabViewModel;
        }

        public void Click()
        {
            return;
        }

        public void SetHighlight()
        {
            return;
        }

        public void SetCurrentLayer(LayerInfo layerInfo)
        {
            return;
        }

        public AllMasksTabViewModel GetTab()
        {
            return _tabViewModel;
        }
    }
}
