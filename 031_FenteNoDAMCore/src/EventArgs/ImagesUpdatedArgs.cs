using System.Collections.Generic;
using System.Linq;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Models;

namespace FenteNo.DAM.Core.EventArgs
{
    /// <summary>
    /// Images the gallery took in or let go, and how they change its content.
    /// </summary>
    public class ImagesUpdatedArgs
    {
        /// <summary>
        /// A null collection is taken as no images.
        /// </summary>
        public ImagesUpdatedArgs(IEnumerable<IDAMImageModel> childImages, ImagesUpdateModeEnum updateMode)
        {
            ChildImages = childImages?.ToList() ?? new List<IDAMImageModel>();
            UpdateMode = updateMode;
        }

        public IReadOnlyCollection<IDAMImageModel> ChildImages { get; }

        public ImagesUpdateModeEnum UpdateMode { get; }
    }
}
