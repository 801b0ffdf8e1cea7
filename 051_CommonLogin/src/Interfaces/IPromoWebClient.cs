namespace Common.Login.Interfaces
{
    /// <summary>
    /// A promo page's host, which the page's settings are built for.
    /// </summary>
    public interface IPromoWebClient
    {
    }
}
