using System;

namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IUpdateDialog
    {
        void ShowInBackgroundMode(TimeSpan delay);

        /// <summary>
        /// Looks for a newer version now; when asked to be quiet, tells nothing unless there is
        /// one.
        /// </summary>
        void Show(bool isQuiet);

        /// <summary>
        /// Raised with whether the program is up to date after a look for a newer version.
        /// </summary>
        event Action<bool> Updated;
    }
}
