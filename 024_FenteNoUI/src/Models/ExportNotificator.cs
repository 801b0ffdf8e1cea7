/*
 * Lets subscribers hear ExportStarted whenever RaiseExportStarted runs; with no subscribers
 * nothing happens.
 */
using Common.Core.Interfaces;
using System;

namespace FenteNo.UI.Models
{
    /// <summary>
    /// Notification of export start
    /// </summary>
    public class ExportNotificator : IExportNotificator
    {
        public event Action ExportStarted;

        public void RaiseExportStarted()
        {
            ExportStarted?.Invoke();
        }
    }
}
