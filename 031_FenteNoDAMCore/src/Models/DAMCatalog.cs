using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Infrastructure.Enums;
using Newtonsoft.Json;

namespace FenteNo.DAM.Core.Models
{
    /// <summary>
    /// A catalog: the folders added to it, their images with their attributes, its imports and its
    /// shortcuts, kept in one JSON file that every change rewrites.
    /// </summary>
    public class DAMCatalog
    {
        private static readonly HashSet<string> RawExtensions = new(StringComparer.OrdinalIgnoreCase)
        {
            ".3fr", ".arw", ".cr2", ".cr3", ".crw", ".dcr", ".dng", ".erf", ".iiq", ".k25", ".kdc", ".mef", ".mos", ".mrw",
            ".nef", ".nrw", ".orf", ".pef", ".raf", ".raw", ".rw2", ".rwl", ".sr2", ".srf", ".srw", ".x3f",
        };

        private static readonly HashSet<string> VideoExtensions = new(StringComparer.OrdinalIgnoreCase)
        {
            ".mp4", ".mov", ".m4v", ".avi", ".wmv", ".mkv",
        };

        private static readonly HashSet<string> StillExtensions = new(StringComparer.OrdinalIgnoreCase)
        {
            ".jpg", ".jpeg", ".png", ".tif", ".tiff", ".bmp", ".gif", ".heic", ".heif", ".webp", ".ppm", ".pgm",
        };

        private readonly object _sync = new();
        private bool _isClosed;
        private readonly CatalogData _data;
        private readonly List<DAMImageModel> _images;

        private DAMCatalog(string filePath, CatalogData data)
        {
            FilePath = filePath;
            _data = data;
            _images = data.Images.Select(image => new DAMImageModel(image, this)).ToList();
            UpdateRawJpgPairs(_images);
        }

        /// <summary>
        /// Raised with the images an import added.
        /// </summary>
        public event Action<IReadOnlyCollection<DAMImageModel>> ImagesAdded;

        /// <summary>
        /// Raised with the images taken out of the catalog.
        /// </summary>
        public event Action<IReadOnlyCollection<DAMImageModel>> ImagesRemoved;

        /// <summary>
        /// Raised when an image's attributes, trash state or metadata changed.
        /// </summary>
        public event Action<DAMImageModel> ImageChanged;

        public string FilePath { get; }

        public IReadOnlyList<DAMImageModel> Images
        {
            get
            {
                lock (_sync)
                {
                    return _images.ToList();
                }
            }
        }

        public IReadOnlyList<CatalogFolderData> Folders
        {
            get
            {
                lock (_sync)
                {
                    return _data.Folders.ToList();
                }
            }
        }

        public IReadOnlyList<CatalogImportData> Imports
        {
            get
            {
                lock (_sync)
                {
                    return _data.Imports.ToList();
                }
            }
        }

        public IReadOnlyList<CatalogShortcutData> Shortcuts
        {
            get
            {
                lock (_sync)
                {
                    return _data.Shortcuts.ToList();
                }
            }
        }

        public static bool IsSupportedFile(string path)
        {
            string extension = Path.GetExtension(path);
            return StillExtensions.Contains(extension) || RawExtensions.Contains(extension) || VideoExtensions.Contains(extension);
        }

        /// <summary>
        /// Reads the catalog file, or makes a new empty catalog there when it does not exist.
        /// </summary>
        public static DAMCatalog Open(string filePath)
        {
            if (File.Exists(filePath))
            {
                var data = JsonConvert.DeserializeObject<CatalogData>(File.ReadAllText(filePath)) ?? new CatalogData();
                return new DAMCatalog(filePath, data);
            }

            var catalog = new DAMCatalog(filePath, new CatalogData());
            catalog.Save();
            return catalog;
        }

        /// <summary>
        /// Raised when the catalog has been written to its file.
        /// </summary>
        public event Action<DAMCatalog> Saved;

        /// <summary>
        /// Writes the catalog to its file, through a temporary file so that a failed write leaves
        /// the last good one. A closed catalog writes nothing more.
        /// </summary>
        public void Save()
        {
            lock (_sync)
            {
                if (_isClosed)
                {
                    return;
                }

                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
                string tempPath = FilePath + ".tmp";
                File.WriteAllText(tempPath, JsonConvert.SerializeObject(_data, Formatting.Indented));
                File.Move(tempPath, FilePath, true);
                Saved?.Invoke(this);
            }
        }

        /// <summary>
        /// Writes what is not written yet (an open image's edit state), and nothing after.
        /// </summary>
        internal void Close()
        {
            lock (_sync)
            {
                Save();
                _isClosed = true;
            }
        }

        /// <summary>
        /// Adds the folder and those of its files the catalog takes and does not hold yet, as one
        /// import; returns the images added.
        /// </summary>
        public IReadOnlyCollection<DAMImageModel> AddFolder(string folderPath, IEnumerable<string> files)
        {
            string fullFolderPath = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar);
            lock (_sync)
            {
                if (_data.Folders.All(x => !string.Equals(x.Path, fullFolderPath, StringComparison.OrdinalIgnoreCase)))
                {
                    _data.Folders.Add(new CatalogFolderData { Id = _data.NextId++, Path = fullFolderPath });
                }
            }

            return AddImages(files, _ => fullFolderPath);
        }

        /// <summary>
        /// Adds files from anywhere as one import, each under the catalog folder that holds it or,
        /// when none does, under its own folder; returns the images added.
        /// </summary>
        public IReadOnlyCollection<DAMImageModel> AddFiles(IEnumerable<string> files)
        {
            return AddImages(files, file =>
            {
                string folder = Path.GetDirectoryName(file);
                return _data.Folders.Select(x => x.Path).FirstOrDefault(path => folder.Equals(path, StringComparison.OrdinalIgnoreCase)
                    || folder.StartsWith(path.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)) ?? folder;
            });
        }

        /// <summary>
        /// The catalog's images at these paths.
        /// </summary>
        public IReadOnlyList<DAMImageModel> FindImages(IEnumerable<string> files)
        {
            var paths = new HashSet<string>(files.Select(Path.GetFullPath), StringComparer.OrdinalIgnoreCase);
            lock (_sync)
            {
                return _images.Where(image => paths.Contains(image.FilePath)).ToList();
            }
        }

        private IReadOnlyCollection<DAMImageModel> AddImages(IEnumerable<string> files, Func<string, string> getFolder)
        {
            var added = new List<DAMImageModel>();
            lock (_sync)
            {
                var known = new HashSet<string>(_data.Images.Select(x => x.Path), StringComparer.OrdinalIgnoreCase);
                var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                var import = new CatalogImportData { Id = _data.NextId++, Time = now };
                foreach (string file in files.Select(Path.GetFullPath).Where(IsSupportedFile))
                {
                    if (!known.Add(file))
                    {
                        continue;
                    }

                    string folderPath = getFolder(file);
                    CatalogFolderData folder = _data.Folders.FirstOrDefault(x => string.Equals(x.Path, folderPath, StringComparison.OrdinalIgnoreCase));
                    if (folder == null)
                    {
                        folder = new CatalogFolderData { Id = _data.NextId++, Path = folderPath };
                        _data.Folders.Add(folder);
                    }

                    var fileInfo = new FileInfo(file);
                    var data = new CatalogImageData
                    {
                        Guid = System.Guid.NewGuid().ToString("N"),
                        Path = file,
                        FolderId = folder.Id,
                        ImportId = import.Id,
                        AddedTime = now,
                        CaptureTime = fileInfo.Exists ? fileInfo.LastWriteTime : DateTime.Now,
                        FileSize = fileInfo.Exists ? fileInfo.Length : 0,
                        IsRaw = RawExtensions.Contains(fileInfo.Extension),
                        IsVideo = VideoExtensions.Contains(fileInfo.Extension),
                    };
                    _data.Images.Add(data);
                    var image = new DAMImageModel(data, this);
                    _images.Add(image);
                    added.Add(image);
                }

                if (added.Count > 0)
                {
                    _data.Imports.Add(import);
                }

                UpdateRawJpgPairs(_images);
            }

            Save();
            if (added.Count > 0)
            {
                ImagesAdded?.Invoke(added);
            }

            return added;
        }

        /// <summary>
        /// Takes the images out of the catalog; their files stay on disk.
        /// </summary>
        public void RemoveImages(IEnumerable<DAMImageModel> images)
        {
            var removed = new List<DAMImageModel>();
            lock (_sync)
            {
                foreach (DAMImageModel image in images)
                {
                    if (_images.Remove(image))
                    {
                        _data.Images.Remove(image.Data);
                        removed.Add(image);
                    }
                }

                UpdateRawJpgPairs(_images);
            }

            if (removed.Count == 0)
            {
                return;
            }

            Save();
            ImagesRemoved?.Invoke(removed);
        }

        public long NextId()
        {
            lock (_sync)
            {
                long id = _data.NextId++;
                Save();
                return id;
            }
        }

        public void SetShortcuts(IEnumerable<CatalogShortcutData> shortcuts)
        {
            lock (_sync)
            {
                _data.Shortcuts = shortcuts.ToList();
            }

            Save();
        }

        public bool IsShortcutHidden(string alias)
        {
            lock (_sync)
            {
                return _data.HiddenShortcuts.Contains(alias);
            }
        }

        public void SetShortcutHidden(string alias, bool isHidden)
        {
            lock (_sync)
            {
                _data.HiddenShortcuts.Remove(alias);
                if (isHidden)
                {
                    _data.HiddenShortcuts.Add(alias);
                }
            }

            Save();
        }

        /// <summary>
        /// Writes the change and tells of it; a batch of changes may leave the writing to one Save
        /// at its end.
        /// </summary>
        internal void OnImageChanged(DAMImageModel image, bool save = true)
        {
            if (save)
            {
                Save();
            }

            ImageChanged?.Invoke(image);
        }

        /// <summary>
        /// A raw file and a JPEG of the same name in the same folder make a pair; any other image
        /// is bound to none.
        /// </summary>
        private static void UpdateRawJpgPairs(IEnumerable<DAMImageModel> images)
        {
            foreach (IGrouping<string, DAMImageModel> group in images.GroupBy(x => Path.Combine(Path.GetDirectoryName(x.FilePath) ?? string.Empty, Path.GetFileNameWithoutExtension(x.FilePath)), StringComparer.OrdinalIgnoreCase))
            {
                bool isPair = group.Any(x => x.IsRaw) && group.Any(IsJpeg);
                foreach (DAMImageModel image in group)
                {
                    image.SetRawJpgType(!isPair ? RawJpgType.NotBound : image.IsRaw ? RawJpgType.Raw : IsJpeg(image) ? RawJpgType.Jpg : RawJpgType.NotBound);
                }
            }
        }

        private static bool IsJpeg(DAMImageModel image)
        {
            string extension = Path.GetExtension(image.FilePath);
            return string.Equals(extension, ".jpg", StringComparison.OrdinalIgnoreCase) || string.Equals(extension, ".jpeg", StringComparison.OrdinalIgnoreCase);
        }
    }
}
