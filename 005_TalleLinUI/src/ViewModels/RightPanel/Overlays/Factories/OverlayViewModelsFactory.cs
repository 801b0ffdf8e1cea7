using Common.Web.Licensing;
using TalleLin.Core.Overlays.Models;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays.UserOverlays;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.Factories
{
    /// <summary>
    /// Picks the overlay's view model from its type: membership overlays follow the licence, the
    /// user's own have their context menu, the rest are plain.
    /// </summary>
    public class OverlayViewModelsFactory
    {
        private readonly ILicenseChecker _licenseChecker;

        public OverlayViewModelsFactory(ILicenseChecker licenseChecker)
        {
            _licenseChecker = licenseChecker;
        }

        public BaseOverlayViewModel CreateOverlayViewModel(IOverlayModel overlayModel)
        {
            return overlayModel.Type switch
            {
                OverlayType.XMembership => new MembershipOverlayViewModel(overlayModel, _licenseChecker),
                OverlayType.User => new UserOverlayViewModel(overlayModel),
                _ => new OverlayViewModel(overlayModel),
            };
        }
    }
}
