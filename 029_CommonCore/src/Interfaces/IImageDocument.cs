namespace Common.Core.Interfaces
{
    public interface IImageDocument
    {
        /// <summary>
        /// ImageStorage is read-only; the other four members have setters.
        /// </summary>
        IImageStorage ImageStorage { get; }
        ICacheManager CacheManager { get; set; }
        IDocumentInfo DocumentInfo { get; set; }
        ISerializeSpecific SerializeSpecific { get; set; }
        IFlipRotateImageService FlipRotateImageService { get; set; }
    }
}
