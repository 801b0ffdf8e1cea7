/*
 * Wraps one catalog record as the image model. Most properties read straight from that record, and
 * each setter changes it only when the value differs. After a change, the setter reports it to the
 * owning catalog through OnImageChanged and then notifies the attached behavior. There are two
 * behaviors: one for attribute, selection, preview-queue, aspect-ratio and raw/JPEG notices, and
 * one only for finished previews. Both may be null, so notices sent before SetBehavior or
 * SetBehaviorPreviewUpdated are dropped. The edit state is kept as a hash in the record, with a
 * cached wrapper beside it, and EXIF attributes are read lazily.
 */
using Common.ImageProcessing.Primitives;
using System.Collections.Generic;
using System;
using System.IO;
using System.Threading;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Infrastructure.Enums;
using FenteNo.DAM.Core.Helpers;

namespace FenteNo.DAM.Core.Models
{
    /// <summary>
    /// An image of the open catalog. Its attributes are kept in its catalog record; a change is
    /// written to the catalog at once and told to what shows the image.
    /// </summary>
    public class DAMImageModel : IDAMImageModel
    {
        /// <summary>
        /// Every change to the record is reported here through OnImageChanged, passing this model.
        /// </summary>
        private readonly DAMCatalog _catalog;
        /// <summary>
        /// Stays null until SetBehavior is called; every call on it uses ?. so changes made before
        /// then notify nobody.
        /// </summary>
        private IDAMImageModelBehavior _behavior;
        /// <summary>
        /// Receives only PreviewUpdated, through SetImagePreview; it is set apart from the main
        /// behavior.
        /// </summary>
        private IDAMImageModelBehavior _previewBehavior;
        /// <summary>
        /// Kept only in memory, never in the record, so it starts at the enum's default until
        /// SetRawJpgType sets it.
        /// </summary>
        private RawJpgType _rawJpgType;

        private ImageAttributesModel _imageAttributes;
        /// <summary>
        /// Built from the record's hash on first read of CurrentState and replaced by
        /// SetImageState; it is not rebuilt if Data.StateHash changes elsewhere.
        /// </summary>
        private IDBImageStateWrapper _currentState;

        public DAMImageModel(CatalogImageData data, DAMCatalog catalog)
        {
            Data = data;
            _catalog = catalog;
        }

        public event Action StartNavigateToImage;

        public event Action StartNavigateToGallery;

        internal CatalogImageData Data { get; }

        public CatalogImageData DBImage => Data;

        public string Guid => Data.Guid;

        public string FilePath => Data.Path;

        public DateTime CaptureTime => Data.CaptureTime;

        public long LastEditTimestamp => Data.EditTime;

        public long AddedTimestamp => Data.AddedTime;

        public long DeletionTimestamp => Data.DeletionTime;

        public long FileSize => Data.FileSize;

        /// <summary>
        /// Same value as FileSize, under the name the interface uses.
        /// </summary>
        public long Size => FileSize;

        /// <summary>
        /// Read from the file's EXIF the first time it is asked for.
        /// </summary>
        public ImageAttributesModel ImageAttributesModel => _imageAttributes ??= ImageFileMetadataReader.ReadAttributes(FilePath, CaptureTime);

        public int Width => Data.Width;

        public int Height => Data.Height;

        public bool IsVideo => Data.IsVideo;

        /// <summary>
        /// SetVideoDuration stores TotalSeconds here, so 90.5 comes back as 1 min 30.5 s.
        /// </summary>
        public TimeSpan VideoDuration => TimeSpan.FromSeconds(Data.VideoDurationSeconds);

        public bool IsRaw => Data.IsRaw;

        public RawJpgType RawJpgType => _rawJpgType;

        public int Rating => Data.Rating;

        public ImageFlagType ImageFlag => Data.Flag;

        public ImageColorType ColorType => Data.Color;

        public int TutorialId => Data.TutorialId;

        public bool IsInTrash => Data.IsInTrash;

        public bool IsMetadataRead => Data.IsMetadataRead;

        public bool IsOpened => Data.IsOpened;

        public IDBImageStateWrapper CurrentState => _currentState ??= new ImageState(Data.StateHash);

        /// <summary>
        /// Reads the record, not the cached wrapper, so both a null and an empty hash count as
        /// original.
        /// </summary>
        public bool IsOriginalState => string.IsNullOrEmpty(Data.StateHash);

        public List<string> StateResources => Data.StateResources;

        public bool IsImageTutorial => Data.TutorialId > 0;

        public IntSize GetCurrentSize() => new IntSize(Data.Width, Data.Height);

        /// <summary>
        /// States are compared by hash, not by object. When the hashes match, the existing wrapper
        /// is kept and the record is left as it is, yet the catalog is still told; save only
        /// decides the edit time and is passed on.
        /// </summary>
        public void SetImageState(IDBImageStateWrapper state, bool save)
        {
            if (CurrentState.Hash != state.Hash)
            {
                _currentState = state;
                Data.StateHash = state.Hash;
            }

            if (save)
            {
                // Edit time is stored in Unix seconds.
                Data.EditTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }

            _catalog.OnImageChanged(this, save);
        }

        public void SaveImageState(IDBImageStateWrapper previousState)
        {
            // A null previousState gives null here, which differs from any record hash except
            // null. A missing previous state therefore counts as a change unless the record has no
            // hash either.
            if (previousState?.Hash != Data.StateHash)
            {
                Data.EditTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                _catalog.OnImageChanged(this);
            }
        }

        public string GetFileName() => Path.GetFileName(Data.Path);

        public string GetImagePath() => Data.Path;

        public bool GetIsPathAccessible() => File.Exists(Data.Path);

        /// <summary>
        /// Checks the disk on every read.
        /// </summary>
        public bool IsLost => !GetIsPathAccessible();

        public bool GetImageWasEdited() => !IsOriginalState;

        public void SetRating(int rating)
        {
            // Clamping happens before the comparison, so asking for 9 on a 5-star image becomes 5
            // and changes nothing. Likewise -1 becomes 0.
            rating = Math.Clamp(rating, 0, 5);
            if (Data.Rating == rating)
            {
                return;
            }

            Data.Rating = rating;
            _catalog.OnImageChanged(this);
            _behavior?.RatingUpdated(rating);
        }

        public void SetFlag(ImageFlagType flag)
        {
            if (Data.Flag == flag)
            {
                return;
            }

            Data.Flag = flag;
            _catalog.OnImageChanged(this);
            _behavior?.FlagUpdated(flag);
        }

        public void SetColor(ImageColorType color)
        {
            if (Data.Color == color)
            {
                return;
            }

            Data.Color = color;
            _catalog.OnImageChanged(this);
            _behavior?.ColorUpdated(color);
        }

        /// <summary>
        /// Puts the image into the trash, with the time it went there, or takes it out.
        /// </summary>
        public void SetIsInTrash(bool isInTrash)
        {
            if (Data.IsInTrash == isInTrash)
            {
                return;
            }

            Data.IsInTrash = isInTrash;
            // Restoring the image sets the time back to 0, which ImagesFilter uses as the
            // deletion-date sort key.
            Data.DeletionTime = isInTrash ? DateTimeOffset.UtcNow.ToUnixTimeSeconds() : 0;
            _catalog.OnImageChanged(this);
        }

        /// <summary>
        /// Keeps how the image is turned and mirrored.
        /// </summary>
        public void SetOrientation(ImageOrientationEnum orientation)
        {
            if (Data.Orientation == orientation)
            {
                return;
            }

            Data.Orientation = orientation;
            _catalog.OnImageChanged(this);
        }

        /// <summary>
        /// Marks the image as one the user opened by itself, for the Opened shortcut, or takes it
        /// out of them.
        /// </summary>
        public void SetIsOpened(bool isOpened)
        {
            if (Data.IsOpened == isOpened)
            {
                return;
            }

            Data.IsOpened = isOpened;
            _catalog.OnImageChanged(this);
        }

        public void SetBehavior(IDAMImageModelBehavior behavior) => _behavior = behavior;

        public void SetBehaviorPreviewUpdated(IDAMImageModelBehavior behavior) => _previewBehavior = behavior;

        public void SetImagePreview(IImagePreviewDataModel preview) => _previewBehavior?.PreviewUpdated(preview);

        public void RaiseImageSelected() => _behavior?.ImageSelected();

        public void EnqueueUpdatePreview(CancellationToken cancellationToken) => _behavior?.EnqueueUpdatePreview(cancellationToken);

        /// <summary>
        /// Takes the size and capture time read from the file, telling the view when the shape of
        /// the image changed. The reader saves the catalog once it has read its batch.
        /// </summary>
        internal void SetMetadata(int width, int height, DateTime captureTime, long fileSize)
        {
            // Compares the aspect ratios by cross-multiplying, before the fields are overwritten.
            // Going from 4000x3000 to 2000x1500 gives 6,000,000 on both sides, so no change. Going
            // from 4000x3000 to 3000x4000 gives 16,000,000 against 9,000,000, so a change. An old
            // size of 0x0 gives 0 on both sides, so a first read raises no notice.
            bool isShapeChanged = Data.Width * height != Data.Height * width;
            Data.Width = width;
            Data.Height = height;
            Data.CaptureTime = captureTime;
            Data.FileSize = fileSize;
            Data.IsMetadataRead = true;
            // save: false leaves writing the batch to the caller.
            _catalog.OnImageChanged(this, save: false);
            if (isShapeChanged)
            {
                _behavior?.AspectRatioChanged();
            }
        }

        internal void SetVideoDuration(TimeSpan duration)
        {
            Data.VideoDurationSeconds = duration.TotalSeconds;
            _catalog.OnImageChanged(this, save: false);
        }

        internal void SetRawJpgType(RawJpgType rawJpgType)
        {
            // Only the behavior hears of this; the catalog is not told, since the value lives only
            // in this object.
            if (_rawJpgType == rawJpgType)
            {
                return;
            }

            _rawJpgType = rawJpgType;
            _behavior?.RawJpgTypeChanged(rawJpgType);
        }
    }
}
