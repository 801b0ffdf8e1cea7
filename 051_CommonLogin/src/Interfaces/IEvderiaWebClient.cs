namespace Common.Login.Interfaces
{
    /// <summary>
    /// A host of the maker's web pages.
    /// </summary>
    public interface IEvderiaWebClient
    {
    }
}
