using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.ChecklistEvents;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Mediators;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models;
using Prism.Events;

namespace FenteNo.DAM.Core.Managers
{
    /// <summary>
    /// Carries out the gallery's adjustment commands. An image's adjustments are its saved engine
    /// state, so copying keeps the current image's state, pasting gives it to the selected images,
    /// syncing gives the current image's state to the other selected images, and resetting takes
    /// the selected images (or the current one alone) back to their originals. Each batch is
    /// reported while it runs.
    /// </summary>
    public class AdjustmentsManager : IAdjustmentStatesReporter
    {
        private readonly GalleryManager _galleryManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IImageComposerStorage _composerStorage;
        private readonly IStateManager _stateManager;
        private IDBImageStateWrapper _copiedState;

        public AdjustmentsManager(GalleryManager galleryManager, IEventAggregator eventAggregator, IImageComposerStorage composerStorage, IStateManager stateManager)
        {
            _galleryManager = galleryManager;
            _eventAggregator = eventAggregator;
            _composerStorage = composerStorage;
            _stateManager = stateManager;

            GalleryCommandManager gallery = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().GalleryCommands;
            gallery.CopyAdjustment.ActionExecute = Copy;
            gallery.CopyAdjustment.FunctionCanExecute = () => _galleryManager.CurrentSelectedModel != null;
            gallery.PasteAdjustment.ActionExecute = Paste;
            gallery.PasteAdjustment.FunctionCanExecute = () => _copiedState != null && _galleryManager.GetSelectedImageModels().Count > 0;
            gallery.SyncAdjustment.ActionExecute = Sync;
            gallery.SyncAdjustment.FunctionCanExecute = () => _galleryManager.CurrentSelectedModel != null && _galleryManager.GetSelectedImageModels().Count > 1;
            gallery.ResetAdjustment.ActionExecute = () => Run(AdjustmentActionEnum.Reset, _galleryManager.GetSelectedImageModels(), null);
            gallery.ResetAdjustment.FunctionCanExecute = () => _galleryManager.GetSelectedImageModels().Any(image => !image.IsOriginalState);
            gallery.ResetAdjustmentSingleImage.ActionExecute = ResetSingleImage;
            gallery.ResetAdjustmentSingleImage.FunctionCanExecute = () => _galleryManager.CurrentSelectedModel?.IsOriginalState == false;
        }

        public event Action<AdjustmentActionEnum> ProcessingStarted;

        public event Action<AdjustmentActionEnum> ProcessingFinished;

        private void Copy()
        {
            _copiedState = _galleryManager.CurrentSelectedModel?.CurrentState;
            _eventAggregator.GetEvent<AdjustmentCopiedStateChanged>().Publish();
        }

        private void Paste()
        {
            Run(AdjustmentActionEnum.Sync, _galleryManager.GetSelectedImageModels(), _copiedState);
            _eventAggregator.GetEvent<AdjustmentPasted>().Publish();
        }

        private void Sync()
        {
            IDAMImageModel current = _galleryManager.CurrentSelectedModel;
            Run(AdjustmentActionEnum.Sync, _galleryManager.GetSelectedImageModels().Where(image => image != current), current?.CurrentState);
        }

        /// <summary>
        /// Gives each image the state; no state takes it back to its original. The image open in
        /// the editor is changed there, as a step of its history, so that the editor and the
        /// record agree.
        /// </summary>
        private void Run(AdjustmentActionEnum action, IEnumerable<IDAMImageModel> images, IDBImageStateWrapper state)
        {
            IImageComposer composer = _composerStorage.CurrentImageComposer;
            ChangeImages(action, images, image =>
            {
                if (composer != null && composer.ImageGuid == image.Guid)
                {
                    (state == null ? composer.RevertToOriginalAsync() : composer.ApplyStateAsync(_stateManager.GetStateSettings(state))).DontAwaitLogError();
                }
                else
                {
                    image.SetImageState(state ?? new ImageState(string.Empty), save: true);
                }
            });
        }

        /// <summary>
        /// Takes the current image back to its original.
        /// </summary>
        private void ResetSingleImage()
        {
            Run(AdjustmentActionEnum.Reset, new[] { _galleryManager.CurrentSelectedModel }, null);
        }

        /// <summary>
        /// Changes each image, reporting the batch as the action while it runs.
        /// </summary>
        public void ChangeImages(AdjustmentActionEnum action, IEnumerable<IDAMImageModel> images, Action<IDAMImageModel> change)
        {
            ProcessingStarted?.Invoke(action);
            try
            {
                foreach (IDAMImageModel image in images.Where(image => image != null).ToList())
                {
                    change(image);
                }
            }
            finally
            {
                ProcessingFinished?.Invoke(action);
            }

            if (action == AdjustmentActionEnum.Reset)
            {
                _eventAggregator.GetEvent<AdjustmentReset>().Publish();
            }
        }
    }
}
