/*
 * The legal addresses: terms of use and privacy policy, plain and generative.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IOnlineUrlsBase
    {
        string TermsOfUse { get; }
        string PrivacyPolicy { get; }
        string GenerativeTermsOfUse { get; }
        string GenerativePrivacyPolicy { get; }
    }
}
