using Common.Web.Interfaces;

namespace Common.Web.ExtensionsShop
{
    /// <summary>
    /// Stands in for the extensions shop's client: it reaches no server.
    /// </summary>
    public class ExtensionsShopWebClient : IExtensionsShopWebClient
    {
    }
}
