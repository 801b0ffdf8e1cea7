/*
 * A finished preview of one image at one size, carrying the edit state it shows and two flags set
 * when it was made.
 */
using Common.Infrastructure.Images;
using FenteNo.DAM.Core.Enums;

namespace FenteNo.DAM.Core.DataModels
{
    public interface IImagePreviewDataModel
    {
        string ImageGuid { get; }

        IPreviewImage Preview { get; }

        PreviewSizeEnum PreviewSize { get; }

        /// <summary>
        /// The edit state the preview shows.
        /// </summary>
        string StateHash { get; }

        bool IsForceUpdate { get; }

        bool IsStateImageUpdate { get; }
    }
}
