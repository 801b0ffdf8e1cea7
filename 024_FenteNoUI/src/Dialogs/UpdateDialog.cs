// Stand-in for the program's update dialog, which asked the update server for a newer version
// and offered it: this build reaches no update server, so no update is known and nothing is shown.
using System;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics.Loggers;

namespace FenteNo.UI.Dialogs
{
    public class UpdateDialog : IUpdateDialog
    {
        public void ShowInBackgroundMode(TimeSpan delay)
        {
            Log.Info("Update check skipped: no update server is reached, so no update is known.");
        }

        public void Show(bool isQuiet)
        {
            Log.Info("Update check skipped: no update server is reached, so no update is known.");
        }
    }
}
