/*
 * Imports image and video files into the open catalog and fills in what the catalog keeps of each
 * image: width, height, capture time and file size. Both import paths walk the disk and call the
 * catalog's AddFolder on a worker thread, then read the added images' metadata before returning
 * them. A counter changed with Interlocked tracks imports in flight for IsFoldersImporting.
 * Metadata passes run on the thread pool, save the catalog once when any file was read, and
 * publish RawExifUpdated once no raw image is left unread. The settings flag set then keeps that
 * event from being sent again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Settings;
using FenteNo.DAM.Core.Events;
using FenteNo.DAM.Core.Helpers;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Infrastructure.Enums.Import;
using Prism.Events;

namespace FenteNo.DAM.Core.Managers
{
    /// <summary>
    /// Adds folders of images to the open catalog and reads what the catalog keeps of each file:
    /// its size, when it was taken and how large it is.
    /// </summary>
    public class ImageImportingManager : IImageImportingManager
    {
        private readonly DBManager _dbManager;
        private readonly ICommonSettings _commonSettings;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Token for the background metadata passes started by
        /// UpdateShortImagesMetadataIfNeededAsync; StopUpdate swaps in a fresh source, so it
        /// cancels only the passes already holding this token.
        /// </summary>
        private CancellationTokenSource _updateCancellation = new();
        /// <summary>
        /// Number of imports in flight. With two imports overlapping it is 2, and
        /// IsFoldersImporting stays true until both have finished.
        /// </summary>
        private int _importingCount;

        public ImageImportingManager(DBManager dbManager, ICommonSettings commonSettings, IEventAggregator eventAggregator)
        {
            _dbManager = dbManager;
            _commonSettings = commonSettings;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Volatile read, so a thread other than the importing one sees the count's latest value.
        /// </summary>
        public bool IsFoldersImporting => Volatile.Read(ref _importingCount) > 0;

        /// <summary>
        /// Adds the folder's image and video files (and those of its subfolders) to the open
        /// catalog as one import and reads their metadata; returns the images added.
        /// </summary>
        public async Task<IReadOnlyCollection<IDAMImageModel>> ImportFolderAsync(string folderPath, bool includeSubfolders = true)
        {
            // The catalog is taken once and the check comes before the counter is raised, so a
            // call with no catalog open never leaves IsFoldersImporting true.
            DAMCatalog catalog = _dbManager.Catalog ?? throw new InvalidOperationException("No catalog is open.");
            // Raised before the try and lowered in finally, so an import that throws while walking
            // folders or reading metadata still lowers the count.
            Interlocked.Increment(ref _importingCount);
            try
            {
                IReadOnlyCollection<DAMImageModel> added = await Task.Run(() =>
                {
                    SearchOption option = includeSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                    // Only files that DAMCatalog.IsSupportedFile accepts are kept; the lazy
                    // enumeration is run by AddFolder inside this worker task, not on the caller's
                    // thread.
                    IEnumerable<string> files = System.IO.Directory.EnumerateFiles(folderPath, "*", option).Where(DAMCatalog.IsSupportedFile);
                    return catalog.AddFolder(folderPath, files);
                }).ConfigureAwait(false);
                // CancellationToken.None, so StopUpdate cannot cut short the import's own metadata
                // read; when this returns, each added image whose file still exists has been read.
                await UpdateMetadataAsync(added, CancellationToken.None).ConfigureAwait(false);
                return added;
            }
            finally
            {
                Interlocked.Decrement(ref _importingCount);
            }
        }

        /// <summary>
        /// Copies or moves the source folder's image and video files (and, if asked, those of its
        /// subfolders) into the target folder, laid out as chosen, and adds them to the catalog
        /// under the catalog folder that holds the target; returns the images added. A file whose
        /// name is taken in its new place gets a number.
        /// </summary>
        public async Task<IReadOnlyCollection<IDAMImageModel>> ImportImagesAsync(string sourceFolder, FolderNodeModel targetFolder,
            ImportImageActionType action, OrganizeFoldersType organize, bool includeSubfolders)
        {
            DAMCatalog catalog = _dbManager.Catalog ?? throw new InvalidOperationException("No catalog is open.");
            // The target folder's path is checked before the counter is raised, for the same
            // reason as the catalog check above.
            string targetPath = targetFolder?.Path ?? throw new ArgumentException("The images are imported into a folder of the catalog.", nameof(targetFolder));
            Interlocked.Increment(ref _importingCount);
            try
            {
                IReadOnlyCollection<DAMImageModel> added = await Task.Run(() =>
                {
                    SearchOption option = includeSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                    var placed = new List<string>();
                    // The file list is taken in full before any file is copied or moved, so files
                    // placed into a target that lies under the source folder are not picked up by
                    // the same walk.
                    foreach (string file in System.IO.Directory.EnumerateFiles(sourceFolder, "*", option).Where(DAMCatalog.IsSupportedFile).ToList())
                    {
                        // The capture time is read only for the two date layouts; the other
                        // layouts never use it, so they skip the file read.
                        DateTime taken = organize is OrganizeFoldersType.YearMonthDay or OrganizeFoldersType.YearMonth
                            ? ImageFileMetadataReader.ReadImageInfo(file).CaptureTime
                            : default;
                        // For source\trip\a.jpg, KeepExistingFileStructure gives target\trip, and
                        // a capture on day 7 of month 3 gives target\yyyy\03\07 with YearMonthDay
                        // or target\yyyy\03 with YearMonth. Invariant culture keeps the folder
                        // names the same whatever the user's locale.
                        string destinationFolder = organize switch
                        {
                            OrganizeFoldersType.KeepExistingFileStructure => Path.Combine(targetPath, Path.GetRelativePath(sourceFolder, Path.GetDirectoryName(file))),
                            OrganizeFoldersType.YearMonthDay => Path.Combine(targetPath, taken.ToString("yyyy", CultureInfo.InvariantCulture), taken.ToString("MM", CultureInfo.InvariantCulture), taken.ToString("dd", CultureInfo.InvariantCulture)),
                            OrganizeFoldersType.YearMonth => Path.Combine(targetPath, taken.ToString("yyyy", CultureInfo.InvariantCulture), taken.ToString("MM", CultureInfo.InvariantCulture)),
                            _ => targetPath,
                        };
                        // Creates every missing folder on the way and does nothing when the folder
                        // already exists.
                        System.IO.Directory.CreateDirectory(destinationFolder);
                        // The name is made free first, so the Copy or Move below, which do not
                        // overwrite, find no file at the destination.
                        string destination = GetFreePath(Path.Combine(destinationFolder, Path.GetFileName(file)));
                        if (action == ImportImageActionType.MoveImages)
                        {
                            File.Move(file, destination);
                        }
                        else
                        {
                            File.Copy(file, destination);
                        }

                        // Only the new paths go to the catalog; moved files are no longer at their
                        // source path.
                        placed.Add(destination);
                    }

                    // The images are added under the first catalog folder that is the target or
                    // holds it, so importing into Photos\2021 files them under an existing Photos
                    // folder. Only when no catalog folder holds the target does the target itself
                    // become a new catalog folder.
                    string referenceFolder = catalog.Folders.Select(folder => folder.Path).FirstOrDefault(path => IsInFolder(targetPath, path)) ?? targetPath;
                    return catalog.AddFolder(referenceFolder, placed);
                }).ConfigureAwait(false);
                await UpdateMetadataAsync(added, CancellationToken.None).ConfigureAwait(false);
                return added;
            }
            finally
            {
                Interlocked.Decrement(ref _importingCount);
            }
        }

        /// <summary>
        /// An image that is not a DAMImageModel, or is already read, gets its callback at once.
        /// Otherwise the callback runs on a pool thread after the read task ends, whether it
        /// succeeded or not. In both cases nothing is called once the token is cancelled.
        /// </summary>
        public void ForceUpdateShortImagesMetadata(IDAMImageModel imageModel, CancellationToken cancellationToken, Action<CancellationToken> onUpdated)
        {
            if (imageModel is not DAMImageModel image || image.IsMetadataRead)
            {
                if (!cancellationToken.IsCancellationRequested)
                {
                    onUpdated?.Invoke(cancellationToken);
                }

                return;
            }

            UpdateMetadataAsync(new[] { image }, cancellationToken).ContinueWith(_ =>
            {
                if (!cancellationToken.IsCancellationRequested)
                {
                    onUpdated?.Invoke(cancellationToken);
                }
            }, TaskScheduler.Default);
        }

        public Task UpdateShortImagesMetadataIfNeededAsync(IEnumerable<IDAMImageModel> imageModels, CatalogNodeModel catalogNode)
        {
            // Only DAMImageModel images not read yet are passed on; an empty result returns a
            // completed task and starts no pass.
            List<DAMImageModel> images = imageModels.OfType<DAMImageModel>().Where(image => !image.IsMetadataRead).ToList();
            return images.Count == 0 ? Task.CompletedTask : UpdateMetadataAsync(images, _updateCancellation.Token);
        }

        public void StopUpdate()
        {
            // The fresh source is put in place before the old one is cancelled. A pass started
            // right after this call gets a live token, while passes already running see the
            // cancellation.
            CancellationTokenSource cancellation = Interlocked.Exchange(ref _updateCancellation, new CancellationTokenSource());
            cancellation.Cancel();
        }

        private static bool IsInFolder(string path, string folder)
        {
            // Both paths are made full and lose a trailing separator, so Photos and Photos\
            // compare equal.
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar);
            string fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
            // The separator added to the folder keeps Photos2\a from counting as inside Photos.
            return string.Equals(fullPath, fullFolder, StringComparison.OrdinalIgnoreCase)
                || fullPath.StartsWith(fullFolder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The path itself when no file is there, else the first free "name (n)".
        /// </summary>
        private static string GetFreePath(string path)
        {
            string folder = Path.GetDirectoryName(path);
            string name = Path.GetFileNameWithoutExtension(path);
            string extension = Path.GetExtension(path);
            string free = path;
            // With a.jpg and a (1).jpg taken, the loop tries a (1).jpg and then returns a (2).jpg.
            // Each try is built from the original name, so names never grow to a (1) (1).jpg.
            for (int number = 1; File.Exists(free); number++)
            {
                free = Path.Combine(folder, $"{name} ({number}){extension}");
            }

            return free;
        }

        /// <summary>
        /// Reads the images' metadata in the background and saves the catalog once; when no raw
        /// image of the catalog is left unread, tells the program that their EXIF data is there
        /// for sorting.
        /// </summary>
        private Task UpdateMetadataAsync(IReadOnlyCollection<DAMImageModel> images, CancellationToken cancellationToken)
        {
            // Started with CancellationToken.None, so the task always runs. Cancellation is
            // checked before each image, and images read before it keep their metadata and are
            // saved.
            return Task.Run(() =>
            {
                // The catalog open when the pass runs is the one saved and checked.
                DAMCatalog catalog = _dbManager.Catalog;
                bool isAnyRead = false;
                foreach (DAMImageModel image in images)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }

                    // A missing file is skipped and stays unread, so a later pass tries it again.
                    if (!File.Exists(image.FilePath))
                    {
                        continue;
                    }

                    (int width, int height, DateTime captureTime) = ImageFileMetadataReader.ReadImageInfo(image.FilePath);
                    // The size is the file's length on disk when it is read.
                    image.SetMetadata(width, height, captureTime, new FileInfo(image.FilePath).Length);
                    isAnyRead = true;
                }

                // The catalog is saved once per pass, and only if some image was read; a pass that
                // was cancelled at once, or found no files, writes nothing.
                if (isAnyRead)
                {
                    catalog?.Save();
                }

                // The check covers every image of the catalog, not just this pass. The settings
                // flag keeps the event from being published again once it has been sent.
                if (catalog != null && !_commonSettings.IsRawExifDataUpdated && !catalog.Images.Any(image => image.IsRaw && !image.IsMetadataRead))
                {
                    _commonSettings.IsRawExifDataUpdated = true;
                    _eventAggregator.GetEvent<RawExifUpdated>().Publish();
                }
            }, CancellationToken.None);
        }
    }
}
