/*
 * Asynchronously loads a zip archive given its container path as a string.
 */
using System.Threading.Tasks;

namespace TalleLin.Core.SWPhotoEditorContainer;

public interface ISWPhotoEditorZipArchiveLoader
{
    Task LoadAsync(string containerPath);
}
