using System.Collections.Generic;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;

namespace Common.Core
{
    /// <summary>
    /// The masking tool's local history moved to a step that removed a masking object or undid
    /// that; holds, for each masking type, the objects masked at the step reached.
    /// </summary>
    public class MaskingLocalHistoryStepEventArgs : LocalHistoryStepEventArgs
    {
        public MaskingLocalHistoryStepEventArgs(IReadOnlyDictionary<MaskingType, IReadOnlyList<AIMaskingObject>> maskingObjects)
        {
            MaskingObjects = maskingObjects;
        }

        public IReadOnlyDictionary<MaskingType, IReadOnlyList<AIMaskingObject>> MaskingObjects { get; }
    }
}
