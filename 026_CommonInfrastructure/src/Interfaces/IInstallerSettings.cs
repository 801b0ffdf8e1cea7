namespace Common.Infrastructure.Interfaces
{
    public interface IInstallerSettings
    {
        bool IsAnalyticsDisabled { get; set; }
    }
}
