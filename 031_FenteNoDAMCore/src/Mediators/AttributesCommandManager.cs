using FenteNo.DAM.Core.Models;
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

        /// <summary>
        /// Sets the flag of the given image alone, whatever is selected.
        /// </summary>
        public MediatorCommand<(IDAMImageModel, ImageFlagType)> SetFlagWithoutSelection { get; } = new MediatorCommand<(IDAMImageModel, ImageFlagType)>();

        public MediatorCommand<int?> SetRating { get; } = new MediatorCommand<int?>();

        /// <summary>
        /// Sets the rating of the given image alone, whatever is selected.
        /// </summary>
        public MediatorCommand<(IDAMImageModel, int)> SetRatingWithoutSelection { get; } = new MediatorCommand<(IDAMImageModel, int)>();

        public MediatorCommand ShowInExplorer { get; } = new MediatorCommand();
    }
}
