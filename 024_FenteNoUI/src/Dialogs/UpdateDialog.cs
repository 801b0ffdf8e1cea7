// Stand-in for the program's update dialog, which asked the update server for a newer version
// and offered it: this build reaches no update server, so no update is known and nothing is shown;
// each look reports the program up to date.
using System;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics.Loggers;

namespace FenteNo.UI.Dialogs
{
    public class UpdateDialog : IUpdateDialog
    {
        public event Action<bool> Updated;

        public void ShowInBackgroundMode(TimeSpan delay)
        {
            Log.Info("Update check skipped: no update server is reached, so no update is known.");
            Updated?.Invoke(true);
        }

        public void Show(bool isQuiet)
        {
            Log.Info("Update check skipped: no update server is reached, so no update is known.");
            Updated?.Invoke(true);
        }
    }
}
