using System.Collections.Generic;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// Knows which modules are the mask modes: the views in which a mask is painted or chosen.
    /// </summary>
    public class MaskModesManager
    {
        /// <summary>
        /// Modules that edit a mask: those named after masks or masking, and the tools the masking
        /// tabs open (gradients, smart object selection, refinement brush).
        /// </summary>
        private static readonly HashSet<NavigationToViewEnum> MaskModes = new()
        {
            NavigationToViewEnum.AddImageForMask,
            NavigationToViewEnum.AdjustmentLayerMaskingView,
            NavigationToViewEnum.AIMask,
            NavigationToViewEnum.AiMaskingCenterPanel,
            NavigationToViewEnum.AIMaskRemoveOption,
            NavigationToViewEnum.AIMaskSelectOption,
            NavigationToViewEnum.AISmartObject,
            NavigationToViewEnum.AllMasks,
            NavigationToViewEnum.BaseMaskingTab,
            NavigationToViewEnum.BrushMask,
            NavigationToViewEnum.BrushMaskingView,
            NavigationToViewEnum.EditRefineMask,
            NavigationToViewEnum.LayerMask,
            NavigationToViewEnum.LayersFilterMasking,
            NavigationToViewEnum.LinearGradient,
            NavigationToViewEnum.LinearGradientMask,
            NavigationToViewEnum.LinearGradientSettings,
            NavigationToViewEnum.Mask,
            NavigationToViewEnum.MaskActions,
            NavigationToViewEnum.MaskBrush,
            NavigationToViewEnum.MaskErase,
            NavigationToViewEnum.Masking,
            NavigationToViewEnum.MaskingCenterPanel,
            NavigationToViewEnum.MaskingMode,
            NavigationToViewEnum.MaskingRightPanel,
            NavigationToViewEnum.MaskingTab,
            NavigationToViewEnum.MaskLinearGradient,
            NavigationToViewEnum.MaskRadialGradient,
            NavigationToViewEnum.RadialGradient,
            NavigationToViewEnum.RadialGradientMask,
            NavigationToViewEnum.RefinementsBrush,
            NavigationToViewEnum.SmartMasking,
            NavigationToViewEnum.SmartObject,
        
        };

        public static MaskModesManager Instance { get; } = new MaskModesManager();

        public bool IsMaskMode(NavigationToViewEnum module) => MaskModes.Contains(module);
    }
}
