/*
 * Tab button contract with two forms. The non-generic base exposes only the button name. The
 * covariant generic form returns its tab content and adds clicking, checked and highlight state,
 * and setting the current layer.
 */
using Common.Infrastructure.Enums;
using FenteNo.Filters.Tabs.Content.Interfaces;

namespace FenteNo.Filters.Tabs.Buttons
{
    public interface ITabButton
    {
        string TabButtonName { get; }
    }

    public interface ITabButton<out T> : ITabButton where T : ITabContent
    {
        T GetTab();

        void Click();
        
        bool IsChecked { get; set; }

        void SetHighlight();
        
        void SetCurrentLayer(Common.Infrastructure.ImageProcessing.Layers.LayerInfo layerInfo);
    }
}
