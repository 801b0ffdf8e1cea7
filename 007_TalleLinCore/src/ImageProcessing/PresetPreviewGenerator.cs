/*
 * Produces preset preview images for one image composer, through a preview composer that the
 * factory creates from it. Each preview's longer side is capped at 1000 pixels, the composer's
 * final crop is kept, and the monitor color profile is used. Callers keep a count of running
 * generations through GenerationStarted and GenerationFinished. DisposeComposerAsync polls that
 * count every 300 ms, for up to five minutes, before cleaning up the preview composer.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Factories;
using Common.Infrastructure.Common.Document;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Logics.Loggers;
using Common.ImageProcessing.Primitives;
using Common.Native.Models;

namespace TalleLin.Core.ImageProcessing
{
    public class PresetPreviewGenerator : IPresetPreviewGenerator
    {
        /// <summary>
        /// Minutes DisposeComposerAsync waits at most; DelayCheckComposer is its poll interval in
        /// milliseconds.
        /// </summary>
        private const int DelayForDisposeComposer = 5;
        private const int DelayCheckComposer = 300;
        private const int MaxPresetPreviewSide = 1000; //1000 pixels
        private readonly IRenderManager _renderManager;
        private readonly IComposerFactory _composerFactory;
        private readonly IImageComposer _imageComposer;
        private IPresetPreviewComposer _presetPreviewComposer;
        /// <summary>
        /// Number of generations in progress, changed only through Interlocked.
        /// </summary>
        private int _previewOperationCounter;

        public string ImageGuid => _imageComposer?.ImageGuid;

        public string ImageId => _imageComposer?.MiplImageId;

        public PresetPreviewGenerator(IComposerFactory composerFactory, IImageComposer imageComposer, IRenderManager renderManager)
        {
            _renderManager = renderManager;
            _composerFactory = composerFactory;
            _imageComposer = imageComposer;
            _presetPreviewComposer = _composerFactory.CreatePresetPreviewComposer((IBaseImageComposer)imageComposer);
        }

        /// <summary>
        /// Detaches the preview composer first, so GetPresetPreview returns null from then on. It
        /// then waits while generations are still counted and, once the count reaches zero or the
        /// time limit passes, cleans up the preview composer.
        /// </summary>
        public async Task DisposeComposerAsync()
        {
            IPresetPreviewComposer composer = _presetPreviewComposer;
            _presetPreviewComposer = null;
            if (composer != null)
            {
                await Task.Yield();
                TimeSpan timeLimit = TimeSpan.FromMinutes(DelayForDisposeComposer);
                var startTime = DateTime.Now;
                while (_previewOperationCounter != 0 && DateTime.Now - startTime < timeLimit)
                {
                    await Task.Delay(DelayCheckComposer);
                }

                composer.CleanPreviewComposer();
            }
        }

        #region Public interface

        public void GenerationStarted()
        {
            Interlocked.Increment(ref _previewOperationCounter);
        }

        public void GenerationFinished()
        {
            Interlocked.Decrement(ref _previewOperationCounter);
        }

        public ICommonImageInfo GeneratePreview(PresetSettings presetSettings)
        {
            var bmpSize = _renderManager.ImageState.ImageStateInfo.ImagePixelSize;
            // Example: 4000x3000 gives newSide 1000 and a 1000x750 preview; 800x1200 gives newSide
            // 1000 and 666x1000, by integer division 800*1000/1200; 600x400 stays 600x400.
            var valuePreviewSide = bmpSize.Width > bmpSize.Height ? bmpSize.Width : bmpSize.Height;
            var newSide = valuePreviewSide < MaxPresetPreviewSide ? valuePreviewSide : MaxPresetPreviewSide;
            IntSize newSizePreview = bmpSize.Width > bmpSize.Height
                ? new IntSize(newSide, bmpSize.Height * newSide / bmpSize.Width)
                : new IntSize(bmpSize.Width * newSide / bmpSize.Height, newSide);
            // The composer's final crop is applied to the preview, with its angle converted from
            // the document's form first.
            var newProjectAttributes = _imageComposer.GetFinalCropDescription();
            newProjectAttributes.CropAngle = CropDataConverter.AngleConvertFromDocument(newProjectAttributes.CropAngle);
            return GetPresetPreview(ImageId, presetSettings, newSizePreview, newProjectAttributes, MonitorInfo.ColorProfile ?? MonitorInfo.DefaultColorProfile);
        }

        /// <summary>
        /// Returns null when imageId does not match the composer's current MiplImageId, when the
        /// preview composer has been detached, or when creation throws; any exception is logged.
        /// </summary>
        private ICommonImageInfo GetPresetPreview(string imageId, PresetSettings presetSettings, IntSize size, ICropAdjustment cropAdjustment, string colorProfile)
        {
            ICommonImageInfo photo = null;
            try
            {
                if (imageId == ImageId)
                {
                    photo = _presetPreviewComposer?.CreatePresetPreview(imageId, presetSettings, size, cropAdjustment, colorProfile);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error when generate previewPreset", ex);
            }

            return photo;
        }

        #endregion
    }
}
