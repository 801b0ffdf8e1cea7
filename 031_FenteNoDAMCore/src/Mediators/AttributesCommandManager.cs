using FenteNo.DAM.Infrastructure.Enums;
using Common.Infrastructure.Mediators;

namespace FenteNo.DAM.Core.Mediators
{
    /// <summary>
    /// Shared commands that set an image's rating, flag and colour label, and move, recover, delete
    /// or locate images.
    /// </summary>
    public class AttributesCommandManager
    {
        public MediatorCommand DeleteFromLostEdits { get; } = new MediatorCommand();

        public MediatorCommand DeleteFromTrash { get; } = new MediatorCommand();

        public MediatorCommand EmptyLostEdits { get; } = new MediatorCommand();

        public MediatorCommand EmptyTrash { get; } = new MediatorCommand();

        public MediatorCommand LocateImageWithNewFolder { get; } = new MediatorCommand();

        public MediatorCommand MoveToTrash { get; } = new MediatorCommand();

        public MediatorCommand RecoverFromTrash { get; } = new MediatorCommand();

        public MediatorCommand<ImageColorType?> SetColor { get; } = new MediatorCommand<ImageColorType?>();

        public MediatorCommand<ImageFlagType?> SetFlag { get; } = new MediatorCommand<ImageFlagType?>();

        public MediatorCommand<int?> SetRating { get; } = new MediatorCommand<int?>();

        public MediatorCommand ShowInExplorer { get; } = new MediatorCommand();
    }
}
