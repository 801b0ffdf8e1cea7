namespace Common.Core.Models.History
{
    /// <summary>
    /// The steps of the open tool's local history.
    /// </summary>
    public interface ILocalOperationManager
    {
        /// <summary>
        /// Drops the steps, as the image they were made on is left.
        /// </summary>
        void Clear();
    }
}
