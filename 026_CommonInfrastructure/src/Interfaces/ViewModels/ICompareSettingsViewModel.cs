namespace Common.Infrastructure.Interfaces.ViewModels
{
    /// <summary>
    /// The bottom bar's before/after compare settings.
    /// </summary>
    public interface ICompareSettingsViewModel
    {
    }
}
