/*
 * Rebuilds a document from a parsed property-list node. LoadInitialAsync reads the original image
 * path, maps it through the document's cache manager, loads the pixels through the wrapped
 * IImageLoader and hands them to the document. Both shorter load overloads end in the full
 * LoadImage, which turns a loader error code into null. Effect lookups fall back between the raw
 * and non-raw forms of an identifier, and the plugin-smart path returns a failed result.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Common.Core;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Storages;
using Common.Infrastructure;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Common.ImageProcessing;
using Common.ImageProcessing.Primitives;
using CyraTo;
using PListNet;
using PListNet.Nodes;
using FenteNo.Core.Models.History;

namespace FenteNo.Core.Documents
{
    public class LuminarDeserializeSpecific: IDeserializeSpecific<ILuminarImageDocument>, IImageLoader
    {
        private readonly IImageLoader _imageLoader;

        public LuminarDeserializeSpecific(IImageLoader imageLoader)
        {
            // The loader is required, so a null argument fails here rather than at the first load.
            _imageLoader = imageLoader.OrThrowIfNull(nameof(imageLoader));
        }

        public FilterType DeserializeFilterIdentifier(string filterIdentifier)
        {

            return filterIdentifier.ToFilterType();
        }

        /// <summary>
        /// Searches for the effect whose Identifier equals effectName and, if none matches,
        /// searches again with the counterpart name from GetPossibleOtherEffectName. For example, a
        /// document that stores only MIPLRawWhiteBalanceEffect still answers a request for
        /// MIPLWhiteBalanceEffect.
        /// </summary>
        public DictionaryNode GetEffectsListNode(ArrayNode arrayNode, string effectName, bool isEffectRawSpecific)
        {
            var effect = PListParseHelper.SelectNodeFromArray(arrayNode, "Identifier", effectName);

            if (effect == null)
            {
                string otherEffectName = GetPossibleOtherEffectName(effectName);                
                effect = PListParseHelper.SelectNodeFromArray(arrayNode, "Identifier", otherEffectName);
            }

            return effect;
        }
        
        /// <summary>
        /// Both short overloads delegate to the full LoadImage with an empty size and fixed flags;
        /// this one passes the guid, and the next passes an empty guid.
        /// </summary>
        public IMiplImage LoadImage(string fileName, string imageGuid, CancellationToken cancellationToken, long loaderId = -1)
        {
            return LoadImage(fileName, imageGuid, IntSize.Empty, cancellationToken, false, false, true, loaderId);
        }

        public IMiplImage LoadImage(string fileName, CancellationToken cancellationToken, long loaderId = -1)
        {
            return LoadImage(fileName, String.Empty, IntSize.Empty, cancellationToken, false, false, true, loaderId);
        }

        /// <summary>
        /// Failure is the default: the result starts as LoadImageError with no document and is
        /// replaced only after the document finishes loading. A null image keeps that default
        /// without an exception. An exception thrown while loading is logged and attached to the
        /// result instead of propagating. The two path lookups run before the try, so their
        /// exceptions, for example from a null document.CacheManager, reach the caller.
        /// </summary>
        public async Task<ILoadDocumentResult<ILuminarImageDocument>> LoadInitialAsync(DictionaryNode node,
            ILuminarImageDocument document, string documentName, IRenderManager renderManager,
            CancellationToken cancellationToken, long loaderId = -1)
        {
            var originalImagePath = PListParseHelper.GetValueStringNode(node, "MPOriginalImagePath", false);
            var originalFile = document.CacheManager.GetPathFileByKey(originalImagePath);

            var result = new SWPhotoEditorLoadDocumentResult(false, DocumentErrorsEnum.LoadImageError, string.Empty, null);
            // Open image
            try
            {
                var originalImage = LoadImage(originalFile, cancellationToken, loaderId);
                if (originalImage != null)
                {

                    var imageInfo = CreateImageInfo(originalImage, originalFile, cancellationToken);

                    // documentName is used only to build the FileInfo whose Name becomes the
                    // document's Name.
                    var info = new FileInfo(documentName);
                    await document.LoadImageFromDocumentAsync(renderManager, cancellationToken, originalImage, imageInfo, info);
                    result = new SWPhotoEditorLoadDocumentResult(true, DocumentErrorsEnum.NoErrors, string.Empty, document);
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                // The result's Exception property has a setter, so the default failure result can
                // carry the cause without being rebuilt.
                result.Exception = ex;
            }

            return result;
        }

        /// <summary>
        /// Returns an already completed task that holds a LoadImageError failure with no document.
        /// </summary>
        public Task<ILoadDocumentResult<ILuminarImageDocument>> LoadInitialPluginSmartAsync(ILuminarImageDocument document, IRenderManager renderManager,
            CancellationToken cancellationToken,
            string originalImagePath, string originalImageName, long loaderId = -1)
        {
            var result = new SWPhotoEditorLoadDocumentResult(false, DocumentErrorsEnum.LoadImageError, string.Empty, null);
            return Task.FromResult<ILoadDocumentResult<ILuminarImageDocument>>(result);
        }

        /// <inheritdoc cref="_imageLoader" />
        public ImageInfo CreateImageInfo(IMiplImage image, string path, CancellationToken token)
        {
            return _imageLoader.CreateImageInfo(image, path, token);
        }

        /// <summary>
        /// Forwards the path, guid, token and loader id to OpenImage with an empty size and fixed
        /// flags. Any result code other than IR_OK becomes null, so callers test for null instead
        /// of reading an error code.
        /// </summary>
        public IMiplImage LoadImage(string path, string imageGuid, IntSize size, CancellationToken cancellationToken, bool isRawDevelopApply, bool isPreview = false, bool isFastRawPreview = false, long loaderId = -1)
        {
            var imageData = _imageLoader.OpenImage(path, imageGuid, IntSize.Empty, cancellationToken, false, false, true, loaderId);

            if (imageData.LoadResult != MiplReaderErrorCode.IR_OK)
                return null;
            else
                return imageData.Image;
        }

        /// <summary>
        /// Treats optionalData as a cache key and returns the file path it maps to, or null when
        /// there is no cache manager.
        /// </summary>
        public string DeserializeEffectOptionalData(ICacheManager cacheManager, string optionalData)
        {
            if (cacheManager == null) return null;

            return cacheManager.GetPathFileByKey(optionalData);
        }

        public IntSize GetCanvasSize()
        {
            return IntSize.Empty;
        }

        /// <summary>
        /// Pairs each of two effect identifiers with its raw twin, in both directions; any other
        /// name maps to an empty string.
        /// </summary>
        private static string GetPossibleOtherEffectName(string effectName)
        {
            return effectName switch
            {
                "MIPLWhiteBalanceEffect" => "MIPLRawWhiteBalanceEffect",
                "MIPLDevelopCommonEffectID" => "MIPLRawDevelopCommonEffectID",
                "MIPLRawWhiteBalanceEffect" => "MIPLWhiteBalanceEffect",
                "MIPLRawDevelopCommonEffectID" => "MIPLDevelopCommonEffectID",
                _ => string.Empty
            };
        }
    }
}
