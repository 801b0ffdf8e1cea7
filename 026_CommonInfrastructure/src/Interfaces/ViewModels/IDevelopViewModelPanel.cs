namespace Common.Infrastructure.Interfaces.ViewModels
{
    /// <summary>
    /// The develop panel, as the UI injection models register it.
    /// </summary>
    public interface IDevelopViewModelPanel
    {
    }
}
