using System;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Infrastructure.Images
{
    /// <summary>
    /// An image that is loaded the first time it is asked for; later requests share that load.
    /// </summary>
    public class LazyImageControl
    {
        private readonly Lazy<Task<IImageControl>> _image;

        public LazyImageControl(Func<Task<IImageControl>> load)
        {
            _image = new Lazy<Task<IImageControl>>(load, LazyThreadSafetyMode.ExecutionAndPublication);
        }

        public Task<IImageControl> GetAsync() => _image.Value;
    }
}
