/*
 * Holds the image guid, preview, size, state hash and the two update flags that
 * IImagePreviewDataModel exposes. The constructor supplies every value, and none can change
 * afterwards.
 */
using Common.Infrastructure.Images;
using FenteNo.DAM.Core.Enums;

namespace FenteNo.DAM.Core.DataModels
{
    /// <summary>
    /// A preview of an image at a size, for one of its edit states.
    /// </summary>
    public class ImagePreviewDataModel : IImagePreviewDataModel
    {
        /// <summary>
        /// No argument is checked, so a null guid, preview or state hash is stored as given.
        /// </summary>
        public ImagePreviewDataModel(string imageGuid, IPreviewImage preview, PreviewSizeEnum previewSize, string stateHash, bool isForceUpdate, bool isStateImageUpdate)
        {
            ImageGuid = imageGuid;
            Preview = preview;
            PreviewSize = previewSize;
            StateHash = stateHash;
            IsForceUpdate = isForceUpdate;
            IsStateImageUpdate = isStateImageUpdate;
        }

        public string ImageGuid { get; }

        public IPreviewImage Preview { get; }

        public PreviewSizeEnum PreviewSize { get; }

        public string StateHash { get; }

        public bool IsForceUpdate { get; }

        public bool IsStateImageUpdate { get; }
    }
}
