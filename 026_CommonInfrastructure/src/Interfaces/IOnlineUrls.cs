/*
 * Adds, to the four legal addresses of the base interface, the addresses for shops, updates, news,
 * a survey, the help and account menu entries, support, feedback, promotions, referrals and a
 * plugin how-to, each as a read-only string.
 */
namespace Common.Infrastructure.Interfaces
{
    /// <summary>
    /// The web addresses the program opens or asks.
    /// </summary>
    public interface IOnlineUrls : IOnlineUrlsBase
    {
        /// <summary>
        /// Implementations choose every value; nothing here says a member may be null or empty.
        /// </summary>
        string OpenShop { get; }

        string ApertyUpdate { get; }

        string EvderiaNews { get; }

        string Survey { get; }

        string AssetsShop { get; }

        string ExtensionsShop { get; }

        string MarketplaceShop { get; }

        string UpgradeShop { get; }

        string MenuHelpUserGuide { get; }

        string MenuHelpTermsOfUse { get; }

        string MenuHelpReleaseNotes { get; }

        string MenuHelpEvderiaBlog { get; }

        string MenuHelpContactSupport { get; }

        string MenuAccountQuickAccess { get; }

        string MenuAccountMySoftware { get; }

        string MenuAccountMySettings { get; }

        string MenuAccountContactEvderia { get; }

        string GetLutFiles { get; }

        string SupportUrl { get; }

        string MenuHelpOnboarding { get; }

        string MenuHelpShortcuts { get; }

        string ProvideFeedback { get; }

        string MembershipPromo { get; }

        string Referral { get; }

        string HowToApertyPlugin { get; }
    }
}
