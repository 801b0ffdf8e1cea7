namespace Common.Infrastructure.Images
{
    public interface IPreviewImage
    {
    }
}
