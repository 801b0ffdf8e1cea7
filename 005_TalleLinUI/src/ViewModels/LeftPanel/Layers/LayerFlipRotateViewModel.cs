/*
 * Turns the flip commands for the current layer into undoable history entries. Each command
 * captures the selected layer's id, and the recorded action looks the layer up again by that id
 * when it runs, flips it and calls DumpState(false) on the composer. Because a flip applied twice
 * gives back the original image, the same delegate is recorded as both the do step and the undo
 * step.
 */
using Common.Core.Interfaces.History;
using Common.Core.Models.History;
using Common.Infrastructure.ImageProcessing;
using Prism.Commands;
using FenteNo.Filters.ViewModels.Base;
using System;

namespace TalleLin.UI.ViewModels.LeftPanel.Layers
{
    public class LayerFlipRotateViewModel : BaseFilterItem
    {
        private readonly IImageComposerStorage _composerStorage;
        private readonly IImageOperationManager _historyService;
        private readonly IHistoryNavigator _historyNavigator;
        private DelegateCommand _flipHorizontalCommand;
        private DelegateCommand _flipVerticalCommand;

        /// <summary>
        /// Created on first access and cached, so bindings always get the same command instance.
        /// </summary>
        public DelegateCommand FlipHorizontalCommand => _flipHorizontalCommand ?? (_flipHorizontalCommand =
                                                            new DelegateCommand(FlipHorizontalCommandExecute));

        public DelegateCommand FlipVerticalCommand => _flipVerticalCommand ?? (_flipVerticalCommand =
                                                          new DelegateCommand(FlipVerticalCommandExecute));

        public LayerFlipRotateViewModel(
            IImageComposerStorage imageComposerStorage,
            IImageOperationManager historyService,
            IHistoryNavigator historyNavigator)
        {
            _composerStorage = imageComposerStorage;
            _historyService = historyService;
            _historyNavigator = historyNavigator;
        }

        public void FlipHorizontalCommandExecute()
        {
            // The null-conditionals guard the storage and CurrentImageComposer; if either is null
            // the flip is skipped.
            var layer = _composerStorage?.CurrentImageComposer?.CurrentLayer;
            if (layer != null)
            {
                // Captures layer.Id rather than acting on the layer directly; FlipHorizontal
                // resolves the id against whichever composer is current when history runs the
                // action.
                Func<System.Threading.Tasks.Task> doAction = () =>
                {
                    FlipHorizontal(layer.Id);
                    return System.Threading.Tasks.Task.CompletedTask;
                };
                // The flip delegate is passed twice because horizontal flipping is its own
                // inverse: undoing a flip is flipping again.
                _historyService.RecordAction(doAction, doAction, null);
            }
        }

        public void FlipVerticalCommandExecute()
        {
            var layer = _composerStorage?.CurrentImageComposer?.CurrentLayer;
            if (layer != null)
            {
                Func<System.Threading.Tasks.Task> doAction = () =>
                {
                    FlipVertical(layer.Id);
                    return System.Threading.Tasks.Task.CompletedTask;
                };
                _historyService.RecordAction(doAction, doAction, null);
            }
        }

        private void FlipVertical(string layerId)
        {
            var layer = _composerStorage?.CurrentImageComposer?.GetLayerById(layerId);
            if (layer != null)
            {
                layer.FlipVertically();
                _composerStorage?.CurrentImageComposer?.DumpState(false);
            }
        }

        /// <summary>
        /// If the id no longer resolves, or there is no composer, the call does nothing and
        /// DumpState is not called.
        /// </summary>
        private void FlipHorizontal(string layerId)
        {
            var layer = _composerStorage?.CurrentImageComposer?.GetLayerById(layerId);
            if (layer != null)
            {
                layer.FlipHorizontally();
                _composerStorage?.CurrentImageComposer?.DumpState(false);
            }
        }
    }
}
