using System;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// Ends the program at once, for the start-up choices after which it cannot go on (no catalog).
    /// </summary>
    public static class ApplicationHelper
    {
        public static void ForceExit()
        {
            Log.Info("The program is closed: it cannot go on without a catalog.");
            Environment.Exit(0);
        }
    }
}
