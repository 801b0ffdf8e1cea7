using System.Collections.Generic;
using System.Linq;
using System.Threading;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Models.Nodes;

namespace FenteNo.DAM.Core.EventArgs
{
    /// <summary>
    /// Images the gallery took in or let go, and how they change its content.
    /// </summary>
    public class ImagesUpdatedArgs
    {
        private readonly CancellationToken _cancellationToken;

        /// <summary>
        /// A null collection is taken as no images. Once the token is cancelled, a newer update
        /// has replaced this one.
        /// </summary>
        public ImagesUpdatedArgs(IEnumerable<IDAMImageModel> childImages, ImagesUpdateModeEnum updateMode, CancellationToken cancellationToken = default)
        {
            ChildImages = childImages?.ToList() ?? new List<IDAMImageModel>();
            UpdateMode = updateMode;
            _cancellationToken = cancellationToken;
        }

        public IReadOnlyCollection<IDAMImageModel> ChildImages { get; }

        public ImagesUpdateModeEnum UpdateMode { get; }

        /// <summary>
        /// The node whose images these are.
        /// </summary>
        public CatalogNodeModel CatalogNode { get; init; }

        public bool NeedNavigateToGallery { get; init; }

        /// <summary>
        /// False once a newer update has replaced this one.
        /// </summary>
        public bool CanUpdate() => !_cancellationToken.IsCancellationRequested;
    }
}
