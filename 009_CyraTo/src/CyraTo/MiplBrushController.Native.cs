using System;
using Common.ImageProcessing.Primitives;

namespace CyraTo
{
    public partial class MiplBrushController
    {
        private MiplMaskImage _fullMask;

        /// <summary>
        /// Takes ownership of the three handles; Dispose frees them.
        /// </summary>
        public MiplBrushController(BrushControllerHandle brushController, BrushSettingHandle brushSetting, LayerHandle layer)
        {
            _brushController = brushController ?? throw new ArgumentNullException(nameof(brushController));
            _brushSetting = brushSetting ?? throw new ArgumentNullException(nameof(brushSetting));
            _layer = layer ?? throw new ArgumentNullException(nameof(layer));
        }

        /// <summary>
        /// A copy of the controller's whole mask, or null when it has none. The controller owns
        /// the copy: the next call or disposing the controller frees it.
        /// </summary>
        public unsafe MiplMaskImage GetFullMask()
        {
            std.MaskImagePointer* pointer = NativeMethods.BrushControllerGetFullMask(_brushController.op_MemberSelection());
            ReleaseResources();
            if (pointer != null)
            {
                var maskImage = new MaskImageHandle(pointer);
                mipl.NativeImageBase* mask = (mipl.NativeImageBase*)maskImage.op_MemberSelection();
                _fullMask = new MiplMaskImage(maskImage, new MaskDataHandle(), new IntRect(0, 0, NativeMethods.GetImageWidth(mask), NativeMethods.GetImageHeight(mask)));
            }

            GC.KeepAlive(this);
            return _fullMask;
        }

        /// <summary>
        /// Frees the full mask copy made by GetFullMask, if any.
        /// </summary>
        private void ReleaseResources()
        {
            _fullMask?.Dispose();
            _fullMask = null;
        }
    }
}
