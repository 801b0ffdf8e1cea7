// Stand-in for the account server's client (the satisfaction rating, GetShowNps and SendVote):
// this build reaches no server, so the rating is never asked and nothing is sent; it only makes
// the addresses of the account's web pages.
using System;
using System.Linq;
using System.Threading.Tasks;
using Common.Infrastructure.Interfaces;

namespace Common.Web.Helpers
{
    /// <summary>
    /// Builds the addresses of the account's web pages (survey, shops) for a signed-in user. It
    /// only makes addresses; it sends nothing.
    /// </summary>
    public class EvderiaAPIHelper
    {
        private readonly IOnlineUrls _onlineUrls;

        public EvderiaAPIHelper(IOnlineUrls onlineUrls)
        {
            _onlineUrls = onlineUrls;
        }

        public string GetMembershipPromoUrl()
        {
            return _onlineUrls.MembershipPromo;
        }

        /// <summary>
        /// The referral page for the user's token; empty when no referral page is set.
        /// </summary>
        public string GetReferralPageUrl(string token)
        {
            return string.IsNullOrEmpty(_onlineUrls.Referral) ? string.Empty : AddQuery(_onlineUrls.Referral, ("token", token));
        }

        public string GetSurveyViewUrl(string token)
        {
            return AddQuery(_onlineUrls.Survey, ("token", token));
        }

        /// <summary>
        /// The shop page at url for the user's token; withCheckout opens it at the checkout, and an
        /// asset or category opens it on that item.
        /// </summary>
        public string GetExtensionsShopViewUrl(string token, string url, bool withCheckout, string assetGuid = null, string category = null)
        {
            return AddQuery(url, ("token", token), ("checkout", withCheckout ? "true" : null), ("asset", assetGuid), ("category", category));
        }

        /// <summary>
        /// The shop's purchase page for the user's token; the plugin-only edition's is marked so.
        /// </summary>
        public string GetPurchaseUrl(string token, bool isPluginOnlyVersion)
        {
            return AddQuery(_onlineUrls.OpenShop, ("token", token), ("plugin", isPluginOnlyVersion ? "true" : null));
        }

        public string GetUpgradeUrl(string token)
        {
            return AddQuery(_onlineUrls.UpgradeShop, ("token", token));
        }

        /// <summary>
        /// The account's page of the user's software (licences).
        /// </summary>
        public string GetLicensesListUrl(string token)
        {
            return AddQuery(_onlineUrls.MenuAccountMySoftware, ("token", token));
        }

        /// <summary>
        /// Whether the satisfaction rating (NPS) is to be asked. Stand-in for the account server's
        /// answer: no server is reached from here, so the rating is never asked.
        /// </summary>
        public Task<bool> GetShowNps()
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Stand-in for sending the user's rating to the account server: nothing is sent from here.
        /// </summary>
        public Task SendVote(int rating)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Appends the parameters that have a value, escaped, after the address's own query if it
        /// has one.
        /// </summary>
        private static string AddQuery(string url, params (string Name, string Value)[] parameters)
        {
            string query = string.Join("&", parameters
                .Where(parameter => !string.IsNullOrEmpty(parameter.Value))
                .Select(parameter => parameter.Name + "=" + Uri.EscapeDataString(parameter.Value)));

            if (query.Length == 0)
            {
                return url;
            }

            return url + (url?.Contains('?') == true ? "&" : "?") + query;
        }
    }
}
