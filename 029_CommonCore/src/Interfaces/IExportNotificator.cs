using System;

namespace Common.Core.Interfaces
{
    public interface IExportNotificator
    {
        event Action ExportStarted;

        /// <summary>
        /// Events can be raised only by their declaring class, so callers raise ExportStarted
        /// through this.
        /// </summary>
        void RaiseExportStarted();
    }
}
