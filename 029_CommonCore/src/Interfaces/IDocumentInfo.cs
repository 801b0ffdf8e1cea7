namespace Common.Core.Interfaces
{
    /// <summary>
    /// Declares no members, so any class can implement it.
    /// </summary>
    public interface IDocumentInfo
    {
    }
}
