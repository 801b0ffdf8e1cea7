namespace Common.Infrastructure.Interfaces
{
    public interface IAppSettings
    {
    }
}
