namespace Common.Infrastructure.Interfaces
{
    public interface ITaskManager
    {
    }
}
