/*
 * Covers the content server: a network check, a posted request, and the encoding of its form data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Web.DataModels.EvderiaAccount;

namespace Common.Web.Interfaces
{
    public interface ISpecialWebHelper
    {
        bool IsNetworkAvailable();

        Task<ContentResponseData> GetServerContentResultAsync(string url, string postData);

        /// <summary>
        /// SpecialWebHelper URL-encodes each pair and joins them with "&amp;"; for example, a key
        /// "a" with value "x y" gives "a=x+y".
        /// </summary>
        string BuildRequestData(Dictionary<string, string> data);
    }
}
