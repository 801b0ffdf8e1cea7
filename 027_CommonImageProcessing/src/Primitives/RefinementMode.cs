namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// How the edge of an AI mask is refined.
    /// </summary>
    public enum RefinementMode
    {
        None,
        NO,
        Background,
        Object,
        Transition,
        Merge,
        Improve,
        Intelligent
    }
}
