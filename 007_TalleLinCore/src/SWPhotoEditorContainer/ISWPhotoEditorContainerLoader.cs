/*
 * Asynchronously loads a container from the directory that holds its zip file.
 */
using System.IO.Abstractions;
using System.Threading.Tasks;

namespace TalleLin.Core.SWPhotoEditorContainer;

public interface ISWPhotoEditorContainerLoader
{
    Task LoadAsync(IDirectoryInfo zipFileDirectory);
}
