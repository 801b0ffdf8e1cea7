/*
 * Marker interface with no members; SurveyWebClient implements it.
 */
namespace Common.Web.Interfaces
{
    public interface ISurveyWebClient
    {
    }
}
