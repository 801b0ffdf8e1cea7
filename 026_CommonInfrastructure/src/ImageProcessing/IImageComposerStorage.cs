using System;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.ImageProcessing.Composer;

namespace Common.Infrastructure.ImageProcessing
{
    public interface IImageComposerStorage
    {
        event Action<IImageComposer> ComposerChanged;

        event Action ComposerLoading;

        IImageComposer CurrentImageComposer { get; }

        event Action<CurrentLayerChangedEventArgs> CurrentLayerChanged;
    }
}
