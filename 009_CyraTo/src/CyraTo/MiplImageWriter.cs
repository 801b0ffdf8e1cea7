using System;
using Common.ImageProcessing;

namespace CyraTo
{
    /// <summary>
    /// Writes images using the result factory passed in.
    /// </summary>
    public class MiplImageWriter : IImageWriter, IDisposable
    {
        private IResultFactory _factory;

        public MiplImageWriter(IResultFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Disposing only drops the factory reference. It does not dispose the factory.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _factory = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
