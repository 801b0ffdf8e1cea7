/*
 * Bridges native inpainting progress reports to a managed callback, and frees the GCHandle kept
 * for the callback on dispose or finalization.
 */
using System;
using System.Runtime.InteropServices;

namespace CyraTo
{
    public class MiplImageInpainter : IDisposable
    {
		private ImageInpaintProgressDelegate _callback;
        private GCHandle gcHandleCallback;

        private unsafe void ImageInpaintProgress(double progress, void* userData) 
        {
            // Does nothing when no callback is set; userData is ignored.
            if(_callback != null)
                _callback(progress);
            GC.KeepAlive(this);
        }

        private void FreeCallbackHandle()
        {
            // The IsAllocated check lets this run more than once without calling Free on an
            // already freed handle.
            if (gcHandleCallback.IsAllocated)
                gcHandleCallback.Free();
            GC.KeepAlive(this);
        }

	    private unsafe delegate void ImageInpaintProgressDelegateInternal(double progress, void* userData);

        ~MiplImageInpainter()
        {
            Dispose(false);
        }

        /// <summary>
        /// Both branches free the callback handle, so it is freed whether the object is disposed or
        /// finalized.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                FreeCallbackHandle();
            }
            else
            {
                FreeCallbackHandle();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
