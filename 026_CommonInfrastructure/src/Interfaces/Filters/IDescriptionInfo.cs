namespace Common.Infrastructure.Interfaces.Filters
{
    /// <summary>
    /// A tool's short description and the link to read more, shown in its info popup.
    /// </summary>
    public interface IDescriptionInfo
    {
        string Hint { get; }

        string Link { get; }
    }
}
