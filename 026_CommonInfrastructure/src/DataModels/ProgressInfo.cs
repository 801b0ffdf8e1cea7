/*
 * Empty base type for progress kinds such as BlockingProgressInfo.
 */
namespace Common.Infrastructure.DataModels
{
    public class ProgressInfo
    {
    }
}
