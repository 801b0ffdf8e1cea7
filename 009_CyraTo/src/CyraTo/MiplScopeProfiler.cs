/*
 * Ties a profiling section to a using scope: construction calls ProfileBegin, and disposing runs
 * the empty DisposeScope.
 */
using System;

namespace CyraTo
{
    public class MiplScopeProfiler : IDisposable
    {
        public MiplScopeProfiler(string section)
        {
            MiplProfiler.ProfileBegin(section);
        }

        private void DisposeScope()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            // Runs only on an explicit Dispose; this class has no finalizer.
            if (disposing)
                DisposeScope();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
