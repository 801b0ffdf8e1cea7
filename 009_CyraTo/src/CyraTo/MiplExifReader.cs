/*
 * Keeps an IResultFactory given at construction; disposing only drops that reference.
 */
using System;
using Common.ImageProcessing;

namespace CyraTo
{
    public class MiplExifReader : IMiplExifReader, IDisposable
    {
        private IResultFactory _factory;

        public MiplExifReader(IResultFactory factory)
        {
            _factory = factory;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The factory is not disposed here; it came from the caller.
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
