namespace Common.Infrastructure.Interfaces
{
    public interface IInstallerSettings
    {
        bool IsAnalyticsDisabled { get; set; }

        /// <summary>
        /// Whether the analytics server has been told of the user's latest choice.
        /// </summary>
        bool IsServerAnalyticsSettingsNotified { get; set; }
    }
}
