/*
 * Holds a result factory and an image conversion helper passed in at construction; disposing
 * clears both references.
 */
using System;
using Common.ImageProcessing;

namespace CyraTo
{
    public class MiplPreviewReader : IPreviewReader, IDisposable
    {
        private IResultFactory _factory;
        private IConvertImageHelper _convertHelper;

        public MiplPreviewReader(IResultFactory factory, IConvertImageHelper convertHelper)
        {
            _factory = factory;
            _convertHelper = convertHelper;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Neither object is disposed here; both are only released for collection.
                _factory = null;
                _convertHelper = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
