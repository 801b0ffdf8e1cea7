/*
 * Plain overlay view model whose behavior, including IsEnable and the context menu, comes
 * unchanged from BaseOverlayViewModel.
 */
using TalleLin.Core.Overlays.Models;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays
{
    internal class OverlayViewModel : BaseOverlayViewModel
    {
        public OverlayViewModel(IOverlayModel overlayModel) : base(overlayModel)
        {
        }
    }
}
