namespace Common.Infrastructure.ApplicationEnvironment
{
    public interface IDispatcher
    {
    }
}
