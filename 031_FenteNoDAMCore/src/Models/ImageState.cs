namespace FenteNo.DAM.Core.Models
{
    /// <summary>
    /// An edit state of an image, known by its hash; the empty hash is the image as shot.
    /// </summary>
    public class ImageState : IDBImageStateWrapper
    {
        public ImageState(string hash)
        {
            Hash = hash ?? string.Empty;
        }

        public string Hash { get; }

        public bool IsOriginal => Hash.Length == 0;
    }
}
