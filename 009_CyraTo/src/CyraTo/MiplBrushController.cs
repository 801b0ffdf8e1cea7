/*
 * Defines plain setting carriers for brushes, masks, and radial and linear gradients, plus part of
 * a wrapper over a native brush controller. The wrapper reaches the native controller through its
 * BrushControllerHandle on every call and converts between the managed BrushModeEnum and the
 * native mipl.BrushMode. Each call ends with GC.KeepAlive(this), so the handles are not finalized
 * mid-call. The wrapper owns a layer handle, a brush setting handle and a controller handle, and
 * frees them on Dispose.
 */
using System;
using System.Collections.Generic;
using Common.ImageProcessing.Primitives;

namespace CyraTo
{
    public class BrushSettingWrapper
    {
        public float Radius;
        public float Opacity;
        public float Softness;
    }

    public class MaskSettingWrapper
    {
        public float Density;
        public float Feather;
    }

    public class RadialGradientSettingWrapper
    {
        public System.Windows.Point CenterPoint;
        public float RotationRadians;
        public float InnerRadius;
        public float OuterRadius;
        public float AxesAspectRatio;
        public bool DoInvert;
        public bool DoSubtract;
    }

    public class LinearGradientSettingWrapper
    {
        public System.Windows.Point CenterPoint;
        public float RotationRadians;
        public float BlendDistance;
        public bool DoSubtract;
    }

    public partial class MiplBrushController : System.IDisposable
    {
        /// <summary>
        /// Any native mode other than Brush, ExtendedBrush or Erase, including values outside the
        /// enum, maps to EraseDodgeNBurn.
        /// </summary>
        public static BrushModeEnum ToBrushModeEnum(mipl.BrushMode mode)
        {
            switch (mode)
            {
            case mipl.BrushMode.Brush:
                return BrushModeEnum.Brush;
            case mipl.BrushMode.ExtendedBrush:
                return BrushModeEnum.ExtendedBrush;
            case mipl.BrushMode.Erase:
                return BrushModeEnum.Erase;
            default:
                return BrushModeEnum.EraseDodgeNBurn;
            }
        }

        /// <summary>
        /// SetFill, Invert and Clear each forward one native call to the controller and return
        /// nothing about its outcome.
        /// </summary>
        public unsafe void SetFill()
        {
            NativeMethods.BrushControllerSetFill(_brushController.op_MemberSelection());
            GC.KeepAlive(this);
        }

        public unsafe void Invert()
        {
            NativeMethods.BrushControllerInvert(_brushController.op_MemberSelection());
            GC.KeepAlive(this);
        }

        public unsafe void Clear()
        {
            NativeMethods.BrushControllerClear(_brushController.op_MemberSelection());
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Forwards to BrushControllerSaveImageMask; no managed density or feather values are
        /// passed.
        /// </summary>
        public unsafe void ForceDensityFeatherApplying()
        {
            NativeMethods.BrushControllerSaveImageMask(_brushController.op_MemberSelection());
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns null when GetFullMask gives no mask; otherwise returns the list that
        /// CompressMaskData builds from it.
        /// </summary>
        public System.Collections.Generic.List<System.Byte> GetMaskCompressed()
        {
            MiplMaskImage fullMask = GetFullMask();

            if (fullMask == null) 
            {
                return null;
            }

            System.Collections.Generic.List<System.Byte> result = fullMask.CompressMaskData();
  
            GC.KeepAlive(this);

            return result;
        }

        /// <summary>
        /// A value outside the four cases makes no native call and leaves the controller's mode as
        /// it was. The cast passes the controller as its base controller type.
        /// </summary>
        public unsafe void SetBrushMode(BrushModeEnum brushMode)
        {
            switch (brushMode)
            {
            case BrushModeEnum.Brush:
                NativeMethods.SetBrushMode((mipl.BaseBrushController*)_brushController.op_MemberSelection(), mipl.BrushMode.Brush);
                break;
            case BrushModeEnum.ExtendedBrush:
                NativeMethods.SetBrushMode((mipl.BaseBrushController*)_brushController.op_MemberSelection(), mipl.BrushMode.ExtendedBrush);
                break;
            case BrushModeEnum.Erase:
                NativeMethods.SetBrushMode((mipl.BaseBrushController*)_brushController.op_MemberSelection(), mipl.BrushMode.Erase);
                break;
            case BrushModeEnum.EraseDodgeNBurn:
                NativeMethods.SetBrushMode((mipl.BaseBrushController*)_brushController.op_MemberSelection(), mipl.BrushMode.EraseDodgeNBurn);
                break;
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Uses the same mapping as ToBrushModeEnum, so unknown native modes also come back as
        /// EraseDodgeNBurn.
        /// </summary>
        public unsafe BrushModeEnum GetBrushMode()
        {
            BrushModeEnum result;
            switch (NativeMethods.GetBrushMode((mipl.BaseBrushController*)_brushController.op_MemberSelection())) {
            case mipl.BrushMode.Brush:
                result = BrushModeEnum.Brush;
                break;
            case mipl.BrushMode.ExtendedBrush:
                result = BrushModeEnum.ExtendedBrush;
                break;
            case mipl.BrushMode.Erase:
                result = BrushModeEnum.Erase;
                break;
			default:
                result = BrushModeEnum.EraseDodgeNBurn;
				break;
			}
            
            GC.KeepAlive(this);

            return result;
        }

        /// <summary>
        /// Only stores the orientation in a field; nothing is sent to the native controller here.
        /// </summary>
        public void SetImageOrientation(ImageOrientationEnum imageOrientation)
        {
            _imageOrientation = imageOrientation;
        }

        /// <summary>
        /// These three handles are owned by this object and disposed in Dispose(bool).
        /// </summary>
        private readonly BrushControllerHandle _brushController;
        private readonly BrushSettingHandle _brushSetting;
        private ImageOrientationEnum _imageOrientation;
        private readonly LayerHandle _layer;

        /// <summary>
        /// Nested finally blocks make each later step run even if an earlier one throws:
        /// ReleaseResources, then the layer, the brush setting and last the controller. With
        /// disposing false nothing happens here, and the handles are left to their own SafeHandle
        /// finalization.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseResources();
                }
                finally
                {
                    try
                    {
                        _layer.Dispose();
                    }
                    finally
                    {
                        try
                        {
                            _brushSetting.Dispose();
                        }
                        finally
                        {
                            _brushController.Dispose();
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
