using System.Threading;
using System.Threading.Tasks;
using FenteNo.DAM.Core.Interfaces;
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

        public Task OpenCurrentImageAsync()
        {
            return _damStorage.SelectedModel == null
                ? Task.CompletedTask
                : Task.Run(() => _composerCreator.CreateImageComposer(_damStorage.SelectedModel, CancellationToken.None, false));
        }
    }
}
