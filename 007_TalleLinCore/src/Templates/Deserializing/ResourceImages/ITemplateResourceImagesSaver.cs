/*
 * Saves an image into a template directory and reports the outcome as a bool.
 */
using System.IO.Abstractions;
using System.Threading.Tasks;
using Common.Infrastructure.Images;

namespace TalleLin.Core.Templates.Deserializing.ResourceImages;

public interface ITemplateResourceImagesSaver
{
    Task<bool> SaveTemplateImageAsync(IImageControl image, IDirectoryInfo templateDir);
}
