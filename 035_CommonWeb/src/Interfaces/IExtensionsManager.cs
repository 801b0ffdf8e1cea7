namespace Common.Web.Interfaces
{
    public interface IExtensionsManager
    {
        string GetUserConfigInfo(string token);
    }
}
