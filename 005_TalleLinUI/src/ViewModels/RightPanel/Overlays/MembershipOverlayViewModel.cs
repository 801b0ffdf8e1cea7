/*
 * Represents an overlay that is enabled only while the license checker reports a membership.
 * Whenever the overlay model signals that overlay locks changed, it raises a change for IsEnable
 * so bound views read the license state again.
 */
using Common.Web.Licensing;
using TalleLin.Core.Overlays.Models;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays
{
    public class MembershipOverlayViewModel : BaseOverlayViewModel
    {
        private readonly ILicenseChecker _licenseChecker;

        /// <summary>
        /// Read live on every access and never cached, so a raised change always reflects the
        /// checker's current value.
        /// </summary>
        public override bool IsEnable => _licenseChecker.IsMembership;

        public MembershipOverlayViewModel(IOverlayModel overlayModel, ILicenseChecker licenseChecker) : base(overlayModel)
        {
            _licenseChecker = licenseChecker;
            overlayModel.UpdateOverlaysLocks += OverlayModelOnUpdateOverlaysLocks;
        }

        private void OverlayModelOnUpdateOverlaysLocks()
        {
            RaisePropertyChanged(nameof(IsEnable));
        }
    }
}
