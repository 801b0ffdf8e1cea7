using System.Threading;
using System.Threading.Tasks;
using Common.Core.Models.History;
using Common.Crop.Models;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Mediators;
using CyraTo;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Models;
using Prism.Events;

namespace ImageProcessing
{
    /// <summary>
    /// Carries out the shared rotate and flip commands. In the gallery each selected image turns,
    /// the batch reported as a rotation or a flip; elsewhere the image open in the editor turns, as
    /// one step of its history. An image's orientation is kept in its catalog record, and its
    /// gallery preview is shown turned.
    /// </summary>
    public class FlipRotateHandler : IFlipRotateHandler
    {
        private readonly INavigationManager _navigationManager;
        private readonly GalleryManager _galleryManager;
        private readonly AdjustmentsManager _adjustmentsManager;
        private readonly IImageComposerStorage _composerStorage;
        private readonly IImageOperationManager _historyService;
        private readonly IPreviewManager _previewManager;
        private readonly IEventAggregator _eventAggregator;

        public FlipRotateHandler(INavigationManager navigationManager, GalleryManager galleryManager, AdjustmentsManager adjustmentsManager,
            IImageComposerStorage composerStorage, IImageOperationManager historyService, IPreviewManager previewManager, IEventAggregator eventAggregator)
        {
            _navigationManager = navigationManager;
            _galleryManager = galleryManager;
            _adjustmentsManager = adjustmentsManager;
            _composerStorage = composerStorage;
            _historyService = historyService;
            _previewManager = previewManager;
            _eventAggregator = eventAggregator;

            var commands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ImageCommands;
            Plug(commands.RotateLeft, AdjustmentActionEnum.Rotate, 3, false);
            Plug(commands.RotateRight, AdjustmentActionEnum.Rotate, 1, false);
            Plug(commands.FlipHorizontal, AdjustmentActionEnum.Flip, 0, true);
            Plug(commands.FlipVertical, AdjustmentActionEnum.Flip, 2, true);
        }

        private bool IsInGallery => _navigationManager.IsCurrentModule(NavigationToViewEnum.Gallery);

        /// <summary>
        /// The selected image when the editor has it open; null otherwise.
        /// </summary>
        private IDAMImageModel OpenImage => _galleryManager.CurrentSelectedModel is { } image && image.Guid == _composerStorage.CurrentImageDocumentGuid ? image : null;

        /// <summary>
        /// The turn is a mirror (or none), then quarter turns to the right.
        /// </summary>
        private void Plug(MediatorCommand command, AdjustmentActionEnum action, int quarterTurns, bool isMirrored)
        {
            command.FunctionCanExecute = () => IsInGallery ? _galleryManager.GetSelectedImageModels().Count > 0 : OpenImage != null;
            command.ActionExecute = () =>
            {
                if (IsInGallery)
                {
                    _adjustmentsManager.ChangeImages(action, _galleryManager.GetSelectedImageModels(),
                        image => SetOrientation(image, MiplFlipRotateHelper.Turn(image.DBImage.Orientation, quarterTurns, isMirrored)));
                }
                else if (OpenImage is { } image)
                {
                    ImageOrientationEnum before = image.DBImage.Orientation;
                    ImageOrientationEnum after = MiplFlipRotateHelper.Turn(before, quarterTurns, isMirrored);
                    _historyService.RecordAction(() => TurnOpenImage(image, after), () => TurnOpenImage(image, before));
                }
            };
        }

        /// <summary>
        /// Tells the crop tool, which counts a turn as a change of the crop.
        /// </summary>
        private Task TurnOpenImage(IDAMImageModel image, ImageOrientationEnum orientation)
        {
            SetOrientation(image, orientation);
            _eventAggregator.GetEvent<FlipRotateChanged>().Publish(orientation);
            return Task.CompletedTask;
        }

        private void SetOrientation(IDAMImageModel image, ImageOrientationEnum orientation)
        {
            image.SetOrientation(orientation);
            ShowPreviewAsync(image).DontAwaitLogError();
        }

        /// <summary>
        /// A turn leaves the edit state as it was, so the gallery is made to show the turned
        /// preview; it asks for a larger one when it needs it.
        /// </summary>
        private async Task ShowPreviewAsync(IDAMImageModel image)
        {
            IImagePreviewDataModel preview = await _previewManager.GetPreviewAsync(image, PreviewSizeEnum.Width300Px, CancellationToken.None);
            if (preview != null)
            {
                image.SetImagePreview(new ImagePreviewDataModel(image.Guid, preview.Preview, preview.PreviewSize, preview.StateHash, true, false));
            }
        }
    }
}
