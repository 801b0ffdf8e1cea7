using System;
using System.Threading;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces.Managers;
using ImageProcessing;

namespace Common.Core.Managers
{
    /// <summary>
    /// Follows the editor's current composer and, each time the engine renders the whole image at
    /// low resolution, makes a histogram generator of that render and hands it on, on the thread
    /// the manager was made on. A new image being loaded clears the generator.
    /// </summary>
    public class HistogramManager : IHistogramManager
    {
        private readonly SynchronizationContext _context;
        private readonly int _threadId;
        private readonly object _sync = new object();
        private IComposer _composer;
        private Action<ICommonImageInfo, ICommonImageInfo> _lowImageHandler;

        public HistogramManager(IImageComposerStorage composerStorage)
        {
            ArgumentNullException.ThrowIfNull(composerStorage);
            _context = SynchronizationContext.Current;
            _threadId = Environment.CurrentManagedThreadId;
            composerStorage.ComposerLoading += OnComposerLoading;
            composerStorage.ComposerChanged += OnComposerChanged;
            Attach(composerStorage.CurrentImageComposer);
        }

        public IHistogramGenerator HistogramGenerator { get; private set; }

        public event Action<IHistogramGenerator> HistogramGeneratorChanged;

        private void OnComposerLoading()
        {
            Attach(null);
            RunOnContext(() => SetHistogramGenerator(null));
        }

        private void OnComposerChanged(IImageComposer imageComposer)
        {
            Attach(imageComposer);
        }

        private void Attach(IImageComposer imageComposer)
        {
            IComposer composer = (imageComposer as IBaseImageComposer)?.GetComposer();
            lock (_sync)
            {
                if (ReferenceEquals(composer, _composer))
                    return;

                if (_composer != null)
                    _composer.LowImageDataChanged -= _lowImageHandler;

                _composer = composer;
                _lowImageHandler = null;
                if (composer != null)
                {
                    _lowImageHandler = (image, compareImage) => OnLowImageDataChanged(composer, image);
                    composer.LowImageDataChanged += _lowImageHandler;
                }
            }
        }

        private bool IsCurrent(IComposer composer)
        {
            lock (_sync)
                return ReferenceEquals(composer, _composer);
        }

        private void OnLowImageDataChanged(IComposer composer, ICommonImageInfo image)
        {
            if (image is not CreatedImageInfo createdImage)
                return;

            float[] pixels;
            try
            {
                pixels = createdImage.Pixels;
            }
            catch (ObjectDisposedException)
            {
                return;
            }

            var generator = new HistogramGenerator(pixels);
            RunOnContext(() =>
            {
                if (IsCurrent(composer))
                    SetHistogramGenerator(generator);
            });
        }

        private void SetHistogramGenerator(IHistogramGenerator generator)
        {
            if (generator == null && HistogramGenerator == null)
                return;

            HistogramGenerator = generator;
            HistogramGeneratorChanged?.Invoke(generator);
        }

        private void RunOnContext(Action action)
        {
            if (_context == null || Environment.CurrentManagedThreadId == _threadId)
                action();
            else
                _context.Post(_ => action(), null);
        }
    }
}
