using System;
using System.Collections.Generic;
using Common.ImageProcessing.Primitives;

namespace CyraTo
{
    public partial class MiplMaskImage
    {
        /// <summary>
        /// Takes ownership of both handles; Dispose frees them. The mask data handle holds the
        /// mask's preview and may be an empty handle (new MaskDataHandle()) when there is none.
        /// </summary>
        public MiplMaskImage(MaskImageHandle maskImage, MaskDataHandle maskData, IntRect requestedRectangle)
        {
            _maskImage = maskImage ?? throw new ArgumentNullException(nameof(maskImage));
            _maskData = maskData ?? throw new ArgumentNullException(nameof(maskData));
            _requestedRectangle = requestedRectangle;
        }

        /// <summary>
        /// The visual size is the preview's size; without a preview it is the mask's own size.
        /// </summary>
        public virtual unsafe uint VisualWidth()
        {
            mipl.NativeImageBase* preview = _maskData.op_MemberSelection();
            uint result = preview != null ? (uint)NativeMethods.GetImageWidth(preview) : (uint)GetWidth();
            GC.KeepAlive(this);
            return result;
        }

        public virtual unsafe uint VisualHeight()
        {
            mipl.NativeImageBase* preview = _maskData.op_MemberSelection();
            uint result = preview != null ? (uint)NativeMethods.GetImageHeight(preview) : (uint)GetHeight();
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The mask compressed by the engine: one byte a pixel (0..1 scaled to 0..255) in a zlib
        /// stream.
        /// </summary>
        public virtual unsafe List<byte> CompressMaskData()
        {
            List<byte> result = new List<byte>(NativeMethods.CompressMaskData(_maskImage.op_MemberSelection()));
            GC.KeepAlive(this);
            return result;
        }
    }
}
