/*
 * Marker interface with no members; NewsScreenWebClient implements it, and NewsScreenWebSettings
 * holds one.
 */
namespace Common.Web.Interfaces
{
    public interface INewsScreenWebClient
    {
    }
}
