using System;
using System.Collections.Generic;
using Common.MVVM;
using Common.UI.Interfaces.MenuItems;
using TalleLin.Core.Overlays.Models;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.Base
{
    /// <summary>
    /// One overlay in the catalogue: available by default, with no context menu of its own.
    /// </summary>
    public abstract class BaseOverlayViewModel : ObservableItem, IDisposable
    {
        public IOverlayModel OverlayModel { get; }

        /// <summary>
        /// A disabled overlay is not added to the image; choosing it opens the shop.
        /// </summary>
        public virtual bool IsEnable => true;

        protected BaseOverlayViewModel(IOverlayModel overlayModel)
        {
            OverlayModel = overlayModel;
        }

        public virtual IReadOnlyCollection<ICommonMenuItem> GetContextMenu()
        {
            return Array.Empty<ICommonMenuItem>();
        }

        public virtual void Dispose()
        {
        }
    }
}
