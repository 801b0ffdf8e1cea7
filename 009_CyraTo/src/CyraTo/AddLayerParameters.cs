/*
 * Holds four settings for adding a layer, all set once by the constructor: a layer ID to insert
 * after, crop inversion, an image mapping mode and whether rotation is ignored.
 */
using Common.ImageProcessing.Primitives;
using System.Runtime.InteropServices;

namespace CyraTo
{
    public class AddLayerParameters
    {
        public uint InsertAferLayerID;
        public bool DoInvertCrop;
        public ImageMappingModes ImageMappingMode;
        public bool IgnoreRotation;

        /// <summary>
        /// MarshalAs U1 marshals these bools as one byte each.
        /// </summary>
        public AddLayerParameters(uint insertAferLayerID, [MarshalAs(UnmanagedType.U1)] bool doInvertCrop, ImageMappingModes imageMappingMode, [MarshalAs(UnmanagedType.U1)] bool ignoreRotation)
        {
            InsertAferLayerID = insertAferLayerID;
            DoInvertCrop = doInvertCrop;
            ImageMappingMode = imageMappingMode;
            IgnoreRotation = ignoreRotation;
        }
    }
}
