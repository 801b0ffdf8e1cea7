namespace Common.Core.Interfaces
{
    public interface IBindManager
    {
        /// <summary>
        /// guid may be left out, in which case null is passed.
        /// </summary>
        void DocumentUpdated(string guid = null);
    }
}
