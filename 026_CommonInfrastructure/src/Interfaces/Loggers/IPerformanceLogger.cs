using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Loggers
{
    public interface IPerformanceLogger
    {
        void WriteLogStart(string operation, bool isMainThread);

        Task LogExecutionTimeAsync(Task task, string operation);
    }
}
