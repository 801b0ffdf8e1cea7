using System.Collections.Generic;
using FenteNo.DAM.Core.Models;

namespace FenteNo.DAM.Core.Interfaces.Managers
{
    public interface IVideoAttributesManager
    {
        /// <summary>
        /// Reads, in the background, the duration of the videos that do not have it yet.
        /// </summary>
        void UpdateVideosMetadata(IEnumerable<IDAMImageModel> videos);
    }
}
