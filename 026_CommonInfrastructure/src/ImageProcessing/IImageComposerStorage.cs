using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.ImageProcessing.Composer;

namespace Common.Infrastructure.ImageProcessing
{
    public interface IImageComposerStorage
    {
        event Action<IImageComposer> ComposerChanged;

        event Action ComposerLoading;

        /// <summary>
        /// Raised with the composer that is about to be cleaned and let go.
        /// </summary>
        event Action<IImageComposer> ComposerCleaning;

        event Action CropChanged;

        /// <summary>
        /// Raised when the engine has found what the current image holds (sky, people, faces).
        /// </summary>
        event Action DetectionChanged;

        /// <summary>
        /// Raised when the engine finished rendering an applied preset.
        /// </summary>
        event Action PresetRendered;

        event Action StateRestored;

        /// <summary>
        /// Raised with the preset the current image's composer created.
        /// </summary>
        event Action<global::Common.ImageProcessing.Base.Edits.PresetInfo> PresetCreated;

        /// <summary>
        /// Raised with the current composer's new image state.
        /// </summary>
        event Action<CreatedImageState> StateChanged;

        event Action<IReadOnlyCollection<Person>> PersonsListUpdated;

        IImageComposer CurrentImageComposer { get; }

        /// <summary>
        /// The id of the image being edited; empty with none.
        /// </summary>
        string CurrentImageDocumentGuid { get; }

        event Action<CurrentLayerChangedEventArgs> CurrentLayerChanged;

        event Action<string> LayerDisabled;

        event Action<string> LayerEnabled;

        event Action ImageDetectionChecked;
        /// <summary>
        /// Raised with the low resolution render of the whole current image, each time the engine
        /// renders it.
        /// </summary>
        event Action<RenderImageArgs> ImageDataChanged;

        /// <summary>
        /// Raised with the rendered part of the current image after a zoom or move.
        /// </summary>
        event Action<RenderImageArgs> ImageZoomDataChanged;

        /// <summary>
        /// Cancels the loading or the work of the open image's composer and lets it go.
        /// </summary>
        Task CancelCurrentComposerAsync();
    }
}
