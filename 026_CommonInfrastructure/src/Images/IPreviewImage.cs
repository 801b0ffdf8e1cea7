using System.Threading.Tasks;

namespace Common.Infrastructure.Images
{
    public interface IPreviewImage
    {
        /// <summary>
        /// The preview fitted whole into its box.
        /// </summary>
        IImageControl UniformImage { get; }

        /// <summary>
        /// The preview filling its box, cropped where the shapes differ.
        /// </summary>
        IImageControl UniformToFillImage { get; }

        /// <summary>
        /// Brings the preview's colours to the display's; true when they changed.
        /// </summary>
        Task<bool> UpdateColorContextAsync();
    }
}
