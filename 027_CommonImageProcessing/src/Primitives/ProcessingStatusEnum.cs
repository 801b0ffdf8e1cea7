/*
 * Stages a layer's status events report for a processing run.
 */
namespace Common.ImageProcessing.Primitives
{
    public enum ProcessingStatusEnum
    {
        Start,
        Processing,
        Finished,
        Completed,
        End
    }
}
