using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Common.Core;
using Common.Core.Interfaces;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ApplicationEnvironment;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Storages;

namespace FenteNo.DAM.Core.Managers
{
    /// <summary>
    /// Keeps the engine states of the catalog's images as files in the settings folder's
    /// "States", each named by the hash of the state, which the image keeps as its current state
    /// (written to the catalog when the editor keeps its changes).
    /// </summary>
    public class StateManager : IStateManager
    {
        private readonly DAMStorage _storage;
        private readonly string _folder;

        public StateManager(DAMStorage storage, IPathsProvider pathsProvider)
        {
            _storage = storage;
            _folder = Path.Combine(pathsProvider.GetAppSettingsFolder(), "States");
        }

        /// <summary>
        /// Raised when an image opened with its saved state shown.
        /// </summary>
        public event Action<ICommonImageInfo, IDAMImageModel, IDBImageStateWrapper> StateLoaded;

        public void RaiseStateLoaded(ICommonImageInfo imageInfo, IDAMImageModel imageModel, IDBImageStateWrapper state) =>
            StateLoaded?.Invoke(imageInfo, imageModel, state);

        /// <summary>
        /// An image without changes goes back to its original state.
        /// </summary>
        public async Task SetImageStateAsync(CreatedImageState state, ICropAdjustment cropDescription, IDAMImageModel imageModel, DumpCounter dumpCounter, bool hasChanges)
        {
            if (!dumpCounter.FinishDumpState() || imageModel == null)
            {
                return;
            }

            if (!hasChanges || string.IsNullOrEmpty(state?.State))
            {
                imageModel.SetImageState(new ImageState(string.Empty), save: false);
                return;
            }

            var hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(state.State)));
            Directory.CreateDirectory(_folder);
            await File.WriteAllTextAsync(GetStatePath(hash), state.State).ConfigureAwait(false);
            imageModel.SetImageState(new ImageState(hash), save: false);
        }

        public StateSettings GetCurrentImageStateSettings() => GetImageStateSettings(_storage.SelectedModel);

        /// <summary>
        /// The original image, or one whose state file is gone, opens with no state.
        /// </summary>
        public StateSettings GetImageStateSettings(IDAMImageModel imageModel) => GetStateSettings(imageModel?.CurrentState);

        public StateSettings GetStateSettings(IDBImageStateWrapper state)
        {
            if (state == null || state.IsOriginal || !File.Exists(GetStatePath(state.Hash)))
            {
                return new StateSettings(null);
            }

            return new StateSettings(File.ReadAllText(GetStatePath(state.Hash)));
        }

        private string GetStatePath(string hash) => Path.Combine(_folder, hash + ".state");
    }
}
