using FenteNo.DAM.Core.Models;

namespace FenteNo.DAM.Core.Interfaces
{
    public interface IRelativeImageModelProvider
    {
        /// <summary>
        /// The image offset places from the one with the guid in the shown order; null when there
        /// is none there.
        /// </summary>
        IDAMImageModel GetImageModelRelativeTo(string modelGuid, int offset);
    }
}
