using System;

namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IUpdateDialog
    {
        void ShowInBackgroundMode(TimeSpan delay);
    }
}
