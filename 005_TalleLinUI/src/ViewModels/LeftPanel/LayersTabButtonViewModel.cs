/*
 * Tab button for the layers tab that carries little behaviour: the tab field is set to null in the
 * constructor, so GetTab returns null. Click, SetHighlight and SetCurrentLayer do nothing, and
 * only the translated name and IsChecked hold values.
 */
using Common.Infrastructure.ImageProcessing.Layers;
using TalleLin.UI.ViewModels.LeftPanel.Layers;
using FenteNo.Filters.Tabs.Buttons;
using Prism.Events;
using Common.Infrastructure.ImageProcessing;
using Common.Localizer.Helpers;

namespace TalleLin.UI.ViewModels.LeftPanel
{
    internal class LayersTabButtonViewModel : ITabButton
    {
        private readonly LayersViewModel _layersTabViewModel;

        public LayersTabButtonViewModel()
        {
            _layersTabViewModel = null;
        }

        #region ITabButton implementation

        /// <summary>
        /// The name is translated again on every read.
        /// </summary>
        public string TabButtonName => "Layers".Translate();

        public LayersViewModel GetTab() => _layersTabViewModel;

        public void Click()
        {
        }

        public bool IsChecked
        {
            get; set;
        }

        public void SetHighlight()
        {
        }

        public void SetCurrentLayer(LayerInfo layerInfo)
        {
            
        }
        #endregion
    }
}
