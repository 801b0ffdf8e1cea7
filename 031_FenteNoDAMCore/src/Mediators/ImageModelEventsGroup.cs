using Common.Infrastructure.Mediators;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Core.Mediators
{
    /// <summary>
    /// Events of the catalog's images.
    /// </summary>
    public class ImageModelEventsGroup
    {
        /// <summary>
        /// Pushed with the flag an image was given.
        /// </summary>
        public MediatorEvent<ImageFlagType> FlagUpdated { get; } = new();

        /// <summary>
        /// Pushed with an image that was edited for the first time.
        /// </summary>
        public MediatorEvent<IDAMImageModel> ImageFirstlyChanged { get; } = new();
    }
}
