namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// What is done to the adjustments of the selected images.
    /// </summary>
    public enum AdjustmentActionEnum
    {
        Sync,
        Reset,
        Flip,
        Rotate
    }
}
