using System.Threading;
using System.Threading.Tasks;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Models;

namespace FenteNo.DAM.Core.Interfaces.Managers
{
    public interface IPreviewManager
    {
        /// <summary>
        /// The image's preview at the size, for its current edit state; null when the file gives
        /// none.
        /// </summary>
        Task<IImagePreviewDataModel> GetPreviewAsync(IDAMImageModel imageModel, PreviewSizeEnum previewSize, CancellationToken cancellationToken);

        bool IsPreviewInMemoryCache(IDAMImageModel imageModel, PreviewSizeEnum previewSize);

        /// <summary>
        /// Cancels the previews asked for so far that are not made yet.
        /// </summary>
        void ClearQueue();
    }
}
