/*
 * Builds gallery previews from image files on a worker thread and keeps up to 1000 of them in
 * memory, ordered by last use. A key is the image's Guid, the size and a look string, so editing
 * or turning an image misses its old entry. GetPreviewAsync reads the cache, builds a preview on a
 * miss and stores it. ClearQueue cancels builds that have not yet started. The dictionary and the
 * linked list change together under one lock on the dictionary.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Images.Base;
using Common.Infrastructure.Images;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Models;

namespace FenteNo.DAM.Core.Managers
{
    /// <summary>
    /// Makes the gallery's previews from the image files and keeps the latest ones in memory, by
    /// image, size, edit state and orientation, so that a tile shown again gets its preview at once.
    /// </summary>
    public class PreviewManager : IPreviewManager
    {
        private const int MemoryCacheSize = 1000;
        private readonly IPreviewImageFactory _previewImageFactory;
        private readonly Dictionary<(string Guid, PreviewSizeEnum Size, string Look), LinkedListNode<(string, PreviewSizeEnum, string, IPreviewImage)>> _cache = new();
        private readonly LinkedList<(string, PreviewSizeEnum, string, IPreviewImage)> _cacheOrder = new();
        /// <summary>
        /// Replaced by ClearQueue. Each request links to the source that is current when it starts.
        /// </summary>
        private CancellationTokenSource _queueCancellation = new();

        public PreviewManager(IPreviewImageFactory previewImageFactory)
        {
            _previewImageFactory = previewImageFactory;
        }

        public async Task<IImagePreviewDataModel> GetPreviewAsync(IDAMImageModel imageModel, PreviewSizeEnum previewSize, CancellationToken cancellationToken)
        {
            // Empty when the image has no current state. It only travels with the result and is
            // not part of the key.
            string stateHash = imageModel.CurrentState?.Hash ?? string.Empty;
            var key = (imageModel.Guid, previewSize, GetLook(imageModel));
            IPreviewImage preview = GetFromCache(key);
            if (preview == null)
            {
                // Linked so that either the caller or a later ClearQueue stops the build. It is
                // disposed when the block ends.
                using var linked = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, _queueCancellation.Token);
                CancellationToken token = linked.Token;
                preview = await Task.Run(() =>
                {
                    // Checked once before the build starts. The factory call itself gets no token,
                    // so a build already under way runs to its end.
                    token.ThrowIfCancellationRequested();
                    return _previewImageFactory.CreatePreviewFromFile(imageModel.GetImagePath(), (int)previewSize, imageModel.DBImage?.Orientation ?? default);
                }, token).ConfigureAwait(false);
                // A null preview is not cached, so the next request tries again.
                if (preview == null)
                {
                    return null;
                }

                // Two requests for the same key can both build. AddToCache keeps the later one and
                // unlinks the earlier node.
                AddToCache(key, preview);
            }

            return new ImagePreviewDataModel(imageModel.Guid, preview, previewSize, stateHash, false, false);
        }

        public bool IsPreviewInMemoryCache(IDAMImageModel imageModel, PreviewSizeEnum previewSize)
        {
            lock (_cache)
            {
                return _cache.ContainsKey((imageModel.Guid, previewSize, GetLook(imageModel)));
            }
        }

        /// <summary>
        /// What a preview shows of the image besides its file: its edit state and its orientation.
        /// </summary>
        private static string GetLook(IDAMImageModel imageModel) => $"{imageModel.CurrentState?.Hash}/{imageModel.DBImage?.Orientation}";

        public void ClearQueue()
        {
            // Swapped atomically, so a request that starts now gets the new source, which is not
            // cancelled.
            CancellationTokenSource cancellation = Interlocked.Exchange(ref _queueCancellation, new CancellationTokenSource());
            cancellation.Cancel();
        }

        private IPreviewImage GetFromCache((string, PreviewSizeEnum, string) key)
        {
            lock (_cache)
            {
                if (!_cache.TryGetValue(key, out var node))
                {
                    return null;
                }

                // Moving a hit to the front keeps the list ordered from latest to oldest use.
                // AddToCache relies on this order when it drops the tail.
                _cacheOrder.Remove(node);
                _cacheOrder.AddFirst(node);
                return node.Value.Item4;
            }
        }

        /// <summary>
        /// Keeps the preview as the latest one; past the cache's size the one used longest ago
        /// goes.
        /// </summary>
        private void AddToCache((string Guid, PreviewSizeEnum Size, string Look) key, IPreviewImage preview)
        {
            lock (_cache)
            {
                if (_cache.TryGetValue(key, out var existing))
                {
                    _cacheOrder.Remove(existing);
                }

                _cache[key] = _cacheOrder.AddFirst((key.Guid, key.Size, key.Look, preview));
                // Example: with 1000 entries, adding a 1001st removes the tail node and its key,
                // which leaves 1000.
                if (_cacheOrder.Count > MemoryCacheSize)
                {
                    var last = _cacheOrder.Last.Value;
                    _cacheOrder.RemoveLast();
                    _cache.Remove((last.Item1, last.Item2, last.Item3));
                }
            }
        }
    }
}
