// Stand-in for the start's update dialog, which showed when the update server said an update
// must be installed before the program runs: this build reaches no update server, so no update is
// known, nothing is shown and the start goes on.
using Common.Infrastructure.Interfaces.Dialogs;

namespace FenteNo.UI.Dialogs
{
    public class UpdateWindowsDialog : IUpdateWindowsDialog
    {
        public bool TryShowDialog()
        {
            return false;
        }
    }
}
