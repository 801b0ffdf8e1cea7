using System;

namespace Common.Infrastructure.Enums.Dialogs
{
    [Flags]
    public enum CustomMessageBoxResult
    {
        None = 0,
        Ok = 1
    }
}
