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
    }
}
