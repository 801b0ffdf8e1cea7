using Common.ImageProcessing.Primitives;

namespace Common.Core
{
    /// <summary>
    /// The clone and stamp tool's local history moved by a step; carries the step's source and
    /// target points.
    /// </summary>
    public class CloneAndStampHistoryStepEventArgs : LocalHistoryStepEventArgs
    {
        public CloneAndStampHistoryStepEventArgs(Offset clonePoint, Offset stampPoint)
        {
            ClonePoint = clonePoint;
            StampPoint = stampPoint;
        }

        public Offset ClonePoint { get; }

        public Offset StampPoint { get; }
    }
}
