using TalleLin.Core.Overlays.Models;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays
{
    /// <summary>
    /// Availability follows the membership license, checked each time IsEnable is read.
    /// </summary>
    public class MembershipOverlayViewModel : BaseOverlayViewModel
    {
        public override bool IsEnable => LicenseChecker.IsMembership;

        public MembershipOverlayViewModel(IOverlayModel overlayModel) : base(overlayModel)
        {
            // When the model reports changed locks, bindings are told to reread IsEnable. This
            // handler is never detached here.
            overlayModel.UpdateOverlaysLocks += OverlayModelOnUpdateOverlaysLocks;
        }

        private void OverlayModelOnUpdateOverlaysLocks()
        {
            RaisePropertyChanged(nameof(IsEnable));
        }
    }
}
