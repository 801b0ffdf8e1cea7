/*
 * Base for left-panel tab content of the Layers kind. Both the title and the type name come from
 * the description of LayerButtonType.Layers, Type is fixed to Layers for every subclass, and
 * Dispose does nothing unless a subclass overrides it.
 */
using System;
using FenteNo.Filters.Tabs.Base;
using FenteNo.Filters.Tabs.Content.Interfaces;
using TalleLin.UI.ViewModels.LeftPanel.Button;
using Common.Infrastructure.Common.Extensions;

namespace TalleLin.UI.ViewModels.LeftPanel.Base
{
    public class BaseLayersTabContent : BaseTabContent, ITabContent<LayerButtonType>, ITabContent, IDisposable
    {
        private static readonly string _title = LayerButtonType.Layers.GetDescription();
        private static readonly string _typeName = LayerButtonType.Layers.GetDescription();
        private const LayerButtonType OverlayButtonType = LayerButtonType.Layers;

        public LayerButtonType Type => OverlayButtonType;
        
        public BaseLayersTabContent() : base(_title,  _typeName)
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
