/*
 * Marker interface with no members; ExtensionsShopWebClient implements it.
 */
namespace Common.Web.Interfaces
{
    public interface IExtensionsShopWebClient
    {
    }
}
