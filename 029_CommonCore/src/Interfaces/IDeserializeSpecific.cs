namespace Common.Core.Interfaces
{
    /// <summary>
    /// Declares no members; the interface itself does not use TDocument.
    /// </summary>
    public interface IDeserializeSpecific<TDocument>
    {
    }
}
