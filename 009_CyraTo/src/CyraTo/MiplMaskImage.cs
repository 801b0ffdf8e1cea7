/*
 * Part of a wrapper over a native mask image. Size queries and edits such as fill, empty, fill
 * with a value and invert all act on the native mask reached through _maskImage. Each call ends
 * with GC.KeepAlive(this), so the handles stay alive until the native call returns. Disposal frees
 * the mask data handle before the mask image handle.
 */
using System;
using Common.ImageProcessing;
using Common.ImageProcessing.Primitives;
using System.Runtime.InteropServices;
using mipl;

namespace CyraTo
{
    public partial class MiplMaskImage : IMiplMaskImage, ICommonImage
    {
        /// <summary>
        /// Both handles are owned here and released in Dispose(bool).
        /// </summary>
        private readonly MaskImageHandle _maskImage;
        private readonly MaskDataHandle _maskData;
        private Common.ImageProcessing.Primitives.IntRect _requestedRectangle;

        public virtual unsafe int GetWidth()
        {
            // The mask is cast to its native image base so the generic image queries apply;
            // GetHeight, GetArea, GetBytesCount and GetSizeInMBytes do the same.
            var result = NativeMethods.GetImageWidth((mipl.NativeImageBase*)_maskImage.op_MemberSelection());
            GC.KeepAlive(this);
            return result;
        }

        public virtual unsafe int GetHeight()
        {
            var result = NativeMethods.GetImageHeight((mipl.NativeImageBase*)_maskImage.op_MemberSelection());
            GC.KeepAlive(this);
            return result;
        }

        public virtual unsafe uint GetArea()
        {
            var result = (uint)NativeMethods.GetImageArea((mipl.NativeImageBase*)_maskImage.op_MemberSelection());
            GC.KeepAlive(this);
            return result;
        }

        public virtual unsafe uint GetBytesCount()
        {
            var result =  (uint)NativeMethods.GetImageBytesCount((mipl.NativeImageBase*)_maskImage.op_MemberSelection());
            GC.KeepAlive(this);
            return result;
        }

        public virtual unsafe int GetSizeInMBytes()
        {
            int result = (int)NativeMethods.GetImageSizeInMBytes((mipl.NativeImageBase*)_maskImage.op_MemberSelection());
            GC.KeepAlive(this);
            return result;
        }

		public virtual unsafe void SetFilled()
        {
            NativeMethods.SetMaskFilled(_maskImage.op_MemberSelection());
            GC.KeepAlive(this);
        }

        public virtual unsafe void SetEmpty()
        {
            NativeMethods.SetMaskEmpty(_maskImage.op_MemberSelection());
            GC.KeepAlive(this);
        }

        public virtual unsafe void SetFillWith(float value)
        {
            // The value is handed to native code unchanged; no range is checked here.
            NativeMethods.SetMaskFillWith(_maskImage.op_MemberSelection(), value);
            GC.KeepAlive(this);
        }

        public virtual unsafe void Invert()
        {
            NativeMethods.InvertMask(_maskImage.op_MemberSelection());
            GC.KeepAlive(this);
        }

        public virtual void UnionWithMask(IMiplMaskImage mask)
        {

        }

        public virtual unsafe int ZeroPixelsCount()
        {
            // The native count is narrowed to int.
            var result = (int)NativeMethods.GetZeroPixelsCount(_maskImage.op_MemberSelection());
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The finally block disposes _maskImage even when disposing _maskData throws. With
        /// disposing false nothing is freed here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    _maskData.Dispose();
                }
                finally
                {
                    _maskImage.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Requested width and height use VisualWidth and VisualHeight rather than GetWidth and
        /// GetHeight.
        /// </summary>
        public virtual uint RequestedImageWidth()
        {
            return VisualWidth();
        }

        public virtual uint RequestedImageHeight()
        {
            return VisualHeight();
        }

        /// <summary>
        /// Always returns true, marshalled as a one-byte bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsMelissaRGB()
        {
            return true;
        }

        /// <summary>
        /// Always reports R32F, one 32-bit float channel per pixel.
        /// </summary>
        public virtual MiplGLTextureFormat GetDataFormat()
        {
            return MiplGLTextureFormat.R32F;
        }
    }
}
