/*
 * Tab button that wraps the BrushTabViewModel given at construction and hands that same instance
 * back from GetTab. Its click, highlight and current-layer methods return at once, so the button
 * keeps no layer state of its own.
 */
using FenteNo.Filters.Tabs.Buttons;
using TalleLin.UI.ViewModels.RightPanel.Masking.Tabs;
using Common.Infrastructure.ImageProcessing.Layers;

namespace TalleLin.UI.ViewModels.RightPanel.Masking
{
    /// <summary>
    /// Represents the brush tab button view model.
    /// </summary>
    /// <seealso cref="FenteNo.Filters.Tabs.Buttons.ITabButton{BrushTabViewModel}" />
    public class BrushTabButtonViewModel : ITabButton<BrushTabViewModel>
    {
        private readonly BrushTabViewModel _tabViewModel;
        public string TabButtonName { get; }
        public bool IsChecked { get; set; }

        public BrushTabButtonViewModel(BrushTabViewModel tabViewModel)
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

        /// <summary>
        /// Returns the instance passed to the constructor, never a new one.
        /// </summary>
        public BrushTabViewModel GetTab()
        {
            return _tabViewModel;
        }
    }
}
