/*
 * Gives the overlays panel's tabs one shared base that passes a fixed title and type name to
 * BaseTabContent. Dispose is an empty virtual hook that subclasses may override.
 */
using System;
using FenteNo.Filters.Tabs.Base;
using FenteNo.Filters.Tabs.Content.Interfaces;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Button;
using Common.Infrastructure.Common.Extensions;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.Base
{
    /// <summary>
    /// Every instance reports the Overlays button type, title and type name.
    /// </summary>
    public class BaseOverlaysTabContent : BaseTabContent, ITabContent<OverlayButtonType>, ITabContent, IDisposable
    {
        /// <summary>
        /// Both strings come from the same enum description, so the title and the type name are
        /// equal. They are static, so they are set before any constructor passes them to the base.
        /// </summary>
        private static readonly string _title = OverlayButtonType.Overlays.GetDescription();
        private static readonly string _typeName = OverlayButtonType.Overlays.GetDescription();

        public OverlayButtonType Type => OverlayButtonType.Overlays;

        public BaseOverlaysTabContent() : base(_title, _typeName)
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
