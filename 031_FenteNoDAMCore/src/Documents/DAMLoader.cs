using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.Common.Extensions;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Core.Storages;

namespace FenteNo.DAM.Core.Documents
{
    /// <summary>
    /// Opens the photo manager's selected image in the editor: the editor's composer is made for
    /// it, unless it already holds that image.
    /// </summary>
    public class DAMLoader
    {
        private readonly DAMStorage _damStorage;
        private readonly IImageComposerCreator _composerCreator;

        public DAMLoader(DAMStorage damStorage, IImageComposerCreator composerCreator)
        {
            _damStorage = damStorage;
            _composerCreator = composerCreator;
        }

        /// <summary>
        /// The image opened is kept in the settings as the one edited last.
        /// </summary>
        public Task OpenCurrentImageAsync()
        {
            if (_damStorage.SelectedModel == null)
                return Task.CompletedTask;

            SettingsProvider.DAMSettings.SelectedDocumentGuid = _damStorage.SelectedModel.Guid;
            return Task.Run(() => _composerCreator.CreateImageComposer(_damStorage.SelectedModel, CancellationToken.None, false));
        }

        /// <summary>
        /// Opens the image that the settings kept as the one edited last, once the gallery has
        /// selected it again; nothing when no image was kept.
        /// </summary>
        public void LoadImageFromSetting()
        {
            if (!string.IsNullOrEmpty(SettingsProvider.DAMSettings.SelectedDocumentGuid))
            {
                OpenCurrentImageAsync().DontAwaitLogError();
            }
        }
    }
}
