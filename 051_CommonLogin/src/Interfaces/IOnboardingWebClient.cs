namespace Common.Login.Interfaces
{
    /// <summary>
    /// The onboarding page's host, which the page asks to close it.
    /// </summary>
    public interface IOnboardingWebClient
    {
        void ClosePopup();
    }
}
