using Common.ImageProcessing.Primitives;

namespace Common.Core
{
    /// <summary>
    /// One step of the clone and stamp tool: the edit, the layer's stored state of that edit and
    /// the source and target points the step was made with.
    /// </summary>
    public class CloneHistoryInfo
    {
        public CloneHistoryInfo(string editId, string layerState, Offset clonePoint, Offset stampPoint)
        {
            EditId = editId;
            LayerState = layerState;
            ClonePoint = clonePoint;
            StampPoint = stampPoint;
        }

        public string EditId { get; }

        public string LayerState { get; }

        public Offset ClonePoint { get; }

        public Offset StampPoint { get; }
    }
}
