using System;
using System.Collections.Generic;

namespace Common.Infrastructure.ApplicationEnvironment
{
    public interface IWindowHelper
    {
        /// <summary>
        /// Raised with the command line that another start of the program passed on to this one.
        /// </summary>
        event Action<IReadOnlyCollection<string>> ArgumentsReceived;

        void SetWindowCloaked(bool enable);
        bool IsAcceptableDeviceProfile();
        void SetPlacement();
        void GetPlacement();
    }
}
