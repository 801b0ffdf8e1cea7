/*
 * Sets up a document of the given type with a loaded image, its info and the render manager,
 * asynchronously and cancellably.
 */
using System.Threading;
using System.Threading.Tasks;
using Common.Core.DataModels;
using CyraTo;

namespace Common.Core.Interfaces
{
    public interface ILoadManager<TDocument>
    {
        Task InitDocumentWithImageAsync(TDocument document, IRenderManager renderManager, IMiplImage image, ImageInfo imageInfo, bool isNewDocument, CancellationToken token);
    }
}
