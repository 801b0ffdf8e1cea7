using System.Threading.Tasks;
using Common.ImageProcessing.Primitives;
using FenteNo.DAM.Core.Models;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Keeps each image's edit state (the engine's state) in the catalog: the state an image
    /// opens with, and the state that each change of the edit leaves.
    /// </summary>
    public interface IStateManager
    {
        /// <summary>
        /// Tells that the image opened with its saved state shown.
        /// </summary>
        void RaiseStateLoaded(ICommonImageInfo imageInfo, IDAMImageModel imageModel, IDBImageStateWrapper state);

        /// <summary>
        /// Takes the state that a dump of the composer gave, and saves it for the image when that
        /// dump asked for it.
        /// </summary>
        Task SetImageStateAsync(CreatedImageState state, ICropAdjustment cropDescription, IDAMImageModel imageModel, DumpCounter dumpCounter, bool hasChanges);

        /// <summary>
        /// The state that the selected image opens with.
        /// </summary>
        StateSettings GetCurrentImageStateSettings();

        StateSettings GetImageStateSettings(IDAMImageModel imageModel);

        /// <summary>
        /// The saved state to load, as an image that has it opens with it.
        /// </summary>
        StateSettings GetStateSettings(IDBImageStateWrapper state);
    }
}
