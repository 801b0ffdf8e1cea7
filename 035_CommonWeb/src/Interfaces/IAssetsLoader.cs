namespace Common.Web.Interfaces
{
    public interface IAssetsLoader
    {
    }
}
