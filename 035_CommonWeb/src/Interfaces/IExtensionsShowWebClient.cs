namespace Common.Web.Interfaces
{
    public interface IExtensionsShowWebClient
    {
    }
}
