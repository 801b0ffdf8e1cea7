using System;
using System.Threading;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Managers;
using ImageProcessing;

namespace Common.Core.Managers
{
    /// <summary>
    /// Follows the editor's current image and, each time the engine renders the whole image at
    /// low resolution, makes a histogram generator of that render and hands it on, on the thread
    /// the manager was made on. The renders come through the composer storage, which listens to
    /// each composer before its first render. A new image being loaded clears the generator.
    /// </summary>
    public class HistogramManager : IHistogramManager
    {
        private readonly SynchronizationContext _context;
        private readonly int _threadId;

        public HistogramManager(IImageComposerStorage composerStorage)
        {
            ArgumentNullException.ThrowIfNull(composerStorage);
            _context = SynchronizationContext.Current;
            _threadId = Environment.CurrentManagedThreadId;
            composerStorage.ComposerLoading += OnComposerLoading;
            composerStorage.ImageDataChanged += OnLowImageDataChanged;
        }

        public IHistogramGenerator HistogramGenerator { get; private set; }

        public event Action<IHistogramGenerator> HistogramGeneratorChanged;

        private void OnComposerLoading()
        {
            RunOnContext(() => SetHistogramGenerator(null));
        }

        private void OnLowImageDataChanged(RenderImageArgs render)
        {
            if (render.MiplImage is not CreatedImageInfo createdImage)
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
            RunOnContext(() => SetHistogramGenerator(generator));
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
