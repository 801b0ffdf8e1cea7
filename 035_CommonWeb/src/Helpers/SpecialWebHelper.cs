// Stand-in for the maker's content server (news and account pages): the request data is built as
// a form would send it, but no server is reached, so every answer is empty and the callers show
// nothing from the server.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Common.Web.DataModels.EvderiaAccount;
using Common.Web.Interfaces;

namespace Common.Web.Helpers
{
    public class SpecialWebHelper : ISpecialWebHelper
    {
        public bool IsNetworkAvailable() => NetworkInterface.GetIsNetworkAvailable();

        public Task<ContentResponseData> GetServerContentResultAsync(string url, string postData)
        {
            return Task.FromResult(new ContentResponseData());
        }

        public string BuildRequestData(Dictionary<string, string> data)
        {
            return string.Join("&", data.Select(pair => WebUtility.UrlEncode(pair.Key) + "=" + WebUtility.UrlEncode(pair.Value)));
        }
    }
}
