using System.Threading.Tasks;
using Common.Infrastructure.Common.Web;

namespace Common.Web.Interfaces.Common
{
    public interface ISchedulingRequest
    {
        /// <summary>
        /// Runs the request once and answers how long to wait before the next run.
        /// </summary>
        Task<Seconds> GetNextIntervalAsync();
    }
}
