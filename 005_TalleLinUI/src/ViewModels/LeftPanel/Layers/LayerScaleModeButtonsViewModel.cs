/*
 * Offers three auto-scale commands for the current layer (AspectFit, AspectFill, ScaleToFill) and
 * a visibility flag that hides them for the base layer. Each command snapshots the layer's
 * transform when invoked. It then records a history entry whose redo applies the scale mode by
 * layer id and whose undo writes the snapshot back through SetTransform. Bindings re-read the
 * visibility flag whenever the storage reports a new composer or a new current layer.
 */
using Common.Core.Interfaces.History;
using Common.Core.Models.History;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.UI.Extensions;
using Prism.Commands;
using FenteNo.Filters.ViewModels.Base;
using System;

namespace TalleLin.UI.ViewModels.LeftPanel.Layers
{
    public class LayerScaleModeButtonsViewModel : BaseFilterItem
    {
        private readonly IImageComposerStorage _composerStorage;
        private readonly IImageOperationManager _historyService;
        private readonly IHistoryNavigator _historyNavigator;
        private DelegateCommand _aspectFitCommand;
        private DelegateCommand _aspectFillCommand;
        private DelegateCommand _scaleToFillCommand;

        public DelegateCommand AspectFitCommand => _aspectFitCommand ?? (_aspectFitCommand =
                                                       new DelegateCommand(AspectFitCommandxecute));

        public DelegateCommand AspectFillCommand => _aspectFillCommand ?? (_aspectFillCommand =
                                                        new DelegateCommand(AspectFillCommandExecute));

        public DelegateCommand ScaleToFillCommand => _scaleToFillCommand ?? (_scaleToFillCommand =
                                                         new DelegateCommand(ScaleToFillCommandExecute));

        /// <summary>
        /// True unless the current layer is the base layer. With no composer, or with no current
        /// layer, the nullable comparison null != true still yields true, so the buttons stay
        /// visible.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                var composer = _composerStorage.CurrentImageComposer;
                if (composer == null)
                {
                    return true;
                }
                return composer.CurrentLayer?.IsBaseLayer != true;
            }
        }

        public LayerScaleModeButtonsViewModel(
           IImageComposerStorage imageComposerStorage,
           IImageOperationManager historyService,
           IHistoryNavigator historyNavigator)
        {
            _composerStorage = imageComposerStorage;
            _historyService = historyService;
            _historyNavigator = historyNavigator;
            // Both handlers only raise PropertyChanged for IsVisible, because its getter reads
            // live storage state and has no backing field that could send the notification.
            _composerStorage.CurrentLayerChanged += OnCurrentLayerChanged;
            _composerStorage.ComposerChanged += OnComposerChanged;
        }

        private void OnComposerChanged(IImageComposer composer)
        {
            RaisePropertyChanged(nameof(IsVisible));
        }

        private void OnCurrentLayerChanged(CurrentLayerChangedEventArgs args)
        {
            RaisePropertyChanged(nameof(IsVisible));
        }

        private void AspectFitCommandxecute()
        {
            var layer = _composerStorage?.CurrentImageComposer?.CurrentLayer;
            // The snapshot is taken before the scale mode is applied, so undo returns to the
            // transform the user saw when pressing the button; with no layer it falls back to
            // default, but nothing is recorded.
            MatrixData prevoiusTransform = layer?.GetTransform() ?? default;
            if (layer != null)
            {
                Func<System.Threading.Tasks.Task> redo = () =>
                {
                    SetScaleMode(layer.Id, ScaleMode.AspectFit);
                    return System.Threading.Tasks.Task.CompletedTask;
                };

                Func<System.Threading.Tasks.Task> restore = () =>
                {
                    SetTransform(layer.Id, prevoiusTransform);
                    return System.Threading.Tasks.Task.CompletedTask;
                };

                // Redo and undo differ here, unlike a flip, because applying a scale mode a second
                // time does not reverse it.
                _historyService.RecordAction(redo, restore, null);
            }
        }

        private void AspectFillCommandExecute()
        {
            var layer = _composerStorage?.CurrentImageComposer?.CurrentLayer;
            if (layer != null)
            {
                // AspectFill and ScaleToFill follow the same snapshot, redo and restore pattern as
                // AspectFit; ScaleToFill captures the id string rather than the layer object.
                var prevoiusTransform = layer.GetTransform();
                Func<System.Threading.Tasks.Task> redo = () =>
                {
                    SetScaleMode(layer.Id, ScaleMode.AspectFill);
                    return System.Threading.Tasks.Task.CompletedTask;
                };
                Func<System.Threading.Tasks.Task> restore = () =>
                {
                    SetTransform(layer.Id, prevoiusTransform);
                    return System.Threading.Tasks.Task.CompletedTask;
                };
                _historyService.RecordAction(redo, restore, null);
            }
        }

        private void ScaleToFillCommandExecute()
        {
            var layer = _composerStorage?.CurrentImageComposer?.CurrentLayer;
            if (layer != null)
            {
                var prevoiusTransform = layer.GetTransform();
                string layerId = layer.Id;
                Func<System.Threading.Tasks.Task> redo = () =>
                {
                    SetScaleMode(layerId, ScaleMode.ScaleToFill);
                    return System.Threading.Tasks.Task.CompletedTask;
                };
                Func<System.Threading.Tasks.Task> restore = () =>
                {
                    SetTransform(layerId, prevoiusTransform);
                    return System.Threading.Tasks.Task.CompletedTask;
                };
                _historyService.RecordAction(redo, restore, null);
            }
        }

        /// <summary>
        /// Looks the layer up by id on the composer that is current at run time; a missing composer
        /// or layer makes the step a no-op.
        /// </summary>
        private void SetScaleMode(string layerId, ScaleMode mode)
        {
            var layer = _composerStorage.CurrentImageComposer?.GetLayerById(layerId);
            if (layer == null)
            {
                return;
            }
            layer.SetAutoScale(mode);
        }

        /// <summary>
        /// Restores a stored transform and, for LayerModel instances, also calls
        /// RaiseTransformChanged with the matrix form of the same data; other layer types only
        /// receive SetTransform.
        /// </summary>
        private void SetTransform(string layerId, MatrixData prevoiusTransform)
        {
            var layer = _composerStorage.CurrentImageComposer?.GetLayerById(layerId);
            layer?.SetTransform(prevoiusTransform);
            if (layer == null)
            {
                return;
            }
            (layer as TalleLin.Core.Layers.LayerModel)?.RaiseTransformChanged(prevoiusTransform.ToMatrix());
        }
    }
}
