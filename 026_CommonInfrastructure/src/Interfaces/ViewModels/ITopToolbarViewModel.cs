namespace Common.Infrastructure.Interfaces.ViewModels
{
    /// <summary>
    /// The main screen's top toolbar.
    /// </summary>
    public interface ITopToolbarViewModel
    {
        /// <summary>
        /// Whether the onboarding tour (its start page or its tips) is showing.
        /// </summary>
        bool IsOnboardingActive { get; set; }
    }
}
