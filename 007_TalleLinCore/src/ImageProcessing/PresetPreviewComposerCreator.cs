/*
 * Generates preset preview images with the preset preview generator attached to the current image
 * composer, creating and attaching one on first use. A batch of presets is rendered on a
 * background task, at most two at a time, while a single preset is rendered on the caller's
 * thread. Each run is bracketed by GenerationStarted and GenerationFinished, so the generator's
 * disposal can wait for it. When no composer is current, nothing runs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.ImageProcessing.Factories;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Logics.Loggers;
using Common.PresetsList.Models.Interfaces;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.Core.Templates.Models;

namespace TalleLin.Core.ImageProcessing
{
    public class PresetPreviewComposerCreator : IPresetPreviewComposerCreator
    {
        private readonly IComposerFactory _composerFactory;
        private readonly IImageComposerStorage _composerStorage;
        private readonly IRenderManager _renderManager;

        public PresetPreviewComposerCreator(IComposerFactory composerFactory,
            IImageComposerStorage composerStorage, IRenderManager renderManager)
        {
            _renderManager = renderManager;
            _composerFactory = composerFactory;
            _composerStorage = composerStorage;
        }

        #region Public interface

        /// <summary>
        /// Returns at once while previews are produced in the background. previewGenerated is
        /// called after each preset that completes or throws TaskCanceledException. Cancelling the
        /// token ends the loop with an OperationCanceledException, which is swallowed; other errors
        /// are logged. The continuation has no token, so GenerationFinished runs whatever the
        /// outcome, even when the task is cancelled before it starts.
        /// </summary>
        public void GeneratePreviews(IReadOnlyCollection<INewPresetModel> templateModels, Action previewGenerated, CancellationToken token)
        {
            IPresetPreviewGenerator previewGenerator = GetPresetPreviewGenerator();

            if (previewGenerator != null)
            {
                previewGenerator.GenerationStarted();
                Task.Run(() =>
                {
                    try
                    {
                        // At most two presets are rendered at once through the same generator.
                        Parallel.ForEach(templateModels, new ParallelOptions { MaxDegreeOfParallelism = 2, CancellationToken = token }, (templateModel) =>
                        {
                            try
                            {
                                templateModel.GeneratePreview(previewGenerator, token);
                            }
                            catch (TaskCanceledException) { }
                            previewGenerated?.Invoke();
                        });
                    }
                    catch (OperationCanceledException) { }
                    catch (Exception ex)
                    {
                        Log.Error($"Error occured during presets preview generation", ex);
                    }
                }, token).ContinueWith((task) =>
                {
                    previewGenerator.GenerationFinished();
                });
            }
        }

        /// <summary>
        /// Runs on the caller's thread and closes the generation bracket before returning.
        /// previewGenerated is called only on success; cancellation is swallowed and other errors
        /// are logged. Nothing happens when presetModel is null or no composer is current.
        /// </summary>
        public void GeneratePreview(INewPresetItemModel presetModel, Common.ImageProcessing.Primitives.PresetSettings presetSettings, Action previewGenerated, CancellationToken token)
        {
            IPresetPreviewGenerator previewGenerator = GetPresetPreviewGenerator();

            if (previewGenerator != null && presetModel is not null)
            {
                previewGenerator.GenerationStarted();
                try
                {
                    presetModel.GeneratePreview(previewGenerator, presetSettings, token, true);
                    previewGenerated?.Invoke();
                }
                catch (TaskCanceledException) { }
                catch (OperationCanceledException) { }
                catch (Exception ex)
                {
                    Log.Error($"Error occured during presets preview generation", ex);
                }
                previewGenerator.GenerationFinished();
            }
        }

        #endregion

        /// <summary>
        /// Reuses the generator stored on the current composer, so every preview for that composer
        /// shares one generator and its counter. Returns null when no composer is current.
        /// </summary>
        private IPresetPreviewGenerator GetPresetPreviewGenerator()
        {
            IImageComposer currentComposer = _composerStorage.CurrentImageComposer;
            IPresetPreviewGenerator result = currentComposer?.PresetPreviewGenerator;
            if (currentComposer != null && result == null)
            {
                result = new PresetPreviewGenerator(_composerFactory, currentComposer, _renderManager);
                currentComposer.PresetPreviewGenerator = result;
            }

            return result;
        }

    }
}
