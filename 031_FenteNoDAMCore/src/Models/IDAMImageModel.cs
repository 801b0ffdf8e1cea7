using System.Collections.Generic;
using System;
using System.Threading;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Core.Models
{
    public interface IDAMImageModel
    {
        string Guid { get; }

        /// <summary>
        /// The image's record in the catalog.
        /// </summary>
        CatalogImageData DBImage { get; }

        DateTime CaptureTime { get; }

        int Width { get; }

        /// <summary>
        /// The file's size in bytes.
        /// </summary>
        long Size { get; }

        ImageAttributesModel ImageAttributesModel { get; }

        int Height { get; }

        /// <summary>
        /// When the image was last edited, in Unix seconds; 0 when never.
        /// </summary>
        long LastEditTimestamp { get; }

        bool IsVideo { get; }

        TimeSpan VideoDuration { get; }

        bool IsRaw { get; }

        RawJpgType RawJpgType { get; }

        int Rating { get; }

        ImageFlagType ImageFlag { get; }

        ImageColorType ColorType { get; }

        /// <summary>
        /// Above 0 for the program's sample images.
        /// </summary>
        int TutorialId { get; }

        /// <summary>
        /// The image's edit state: one object for one state set, so that the editor can tell
        /// whether it changed.
        /// </summary>
        IDBImageStateWrapper CurrentState { get; }

        /// <summary>
        /// Takes the edit state as the image's current one, writing it to the catalog at once where
        /// save is asked; the editor's changes are written when it keeps them (SaveImageState).
        /// </summary>
        void SetImageState(IDBImageStateWrapper state, bool save);

        /// <summary>
        /// The files that the image's edit state uses (textures, masks), which go with it.
        /// </summary>
        List<string> StateResources { get; }

        bool IsImageTutorial { get; }

        Common.ImageProcessing.Primitives.IntSize GetCurrentSize();

        /// <summary>
        /// Keeps the editor's changes of the image: its current state is written to the catalog,
        /// the image marked edited now. The state given is the one the changes replaced (the
        /// state before the editing or before a revert to original): where the image ends on it,
        /// nothing is written.
        /// </summary>
        void SaveImageState(IDBImageStateWrapper previousState);

        bool IsOriginalState { get; }

        event Action StartNavigateToImage;

        event Action StartNavigateToGallery;

        string GetFileName();

        string GetImagePath();

        bool GetIsPathAccessible();

        /// <summary>
        /// Whether the image's file can no longer be found.
        /// </summary>
        bool IsLost { get; }

        bool GetImageWasEdited();

        void SetRating(int rating);

        /// <summary>
        /// Keeps in the image's catalog record how it is turned and mirrored.
        /// </summary>
        void SetOrientation(Common.ImageProcessing.Primitives.ImageOrientationEnum orientation);

        void SetBehavior(IDAMImageModelBehavior behavior);

        void SetBehaviorPreviewUpdated(IDAMImageModelBehavior behavior);

        void SetImagePreview(IImagePreviewDataModel preview);

        void RaiseImageSelected();

        void EnqueueUpdatePreview(CancellationToken cancellationToken);
    }
}
