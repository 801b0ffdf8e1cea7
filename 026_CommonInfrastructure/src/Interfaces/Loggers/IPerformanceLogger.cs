using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Loggers
{
    public interface IPerformanceLogger
    {
        void WriteLogStart(string operation, bool isMainThread);

        Task LogExecutionTimeAsync(Task task, string operation);
        void WriteLogEnd(string operation);
        void WriteEffectLog(string filterName, string paramName);
    }
}
