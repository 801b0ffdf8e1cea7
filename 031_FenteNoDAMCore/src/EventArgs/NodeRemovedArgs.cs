namespace FenteNo.DAM.Core.EventArgs
{
    /// <summary>
    /// A node left the catalog tree; RefreshImagesCount tells its parent to count its images
    /// again.
    /// </summary>
    public class NodeRemovedArgs
    {
        public NodeRemovedArgs(bool refreshImagesCount)
        {
            RefreshImagesCount = refreshImagesCount;
        }

        public bool RefreshImagesCount { get; }
    }
}
