using System.Diagnostics;

namespace Common.MVVM.Helper
{
    public static class UIHelper
    {
        /// <summary>
        /// With a debugger attached, binding failures of the views are written to the log.
        /// </summary>
        public static void InitDebugTraceListener()
        {
            if (Debugger.IsAttached)
            {
                PresentationTraceSources.Refresh();
                PresentationTraceSources.DataBindingSource.Listeners.Add(new DefaultTraceListener());
                PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Warning;
            }
        }
    }
}
