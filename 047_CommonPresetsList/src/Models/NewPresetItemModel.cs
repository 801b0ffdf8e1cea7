/*
 * A preset is one file inside its folder, while its favourite mark lives in the common settings
 * under the preset's uuid. Applying goes through the shared PresetApplier, and previews go into
 * the shared preview cache, keyed by the image's guid, the uuid and the amount. Change detection
 * compares the file's write time, taken once at construction, with the time on disk when asked.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Logics.Special;
using Common.PresetsList.Models.Interfaces;
using Common.PresetsList.Models.PresetPreview.Cache;
using Common.Settings;
using Common.Web.Helpers;

namespace Common.PresetsList.Models
{
    /// <summary>
    /// A preset in its folder: the preset file there, its favourite mark in the settings, applying
    /// it to the current image and its previews over that image.
    /// </summary>
    public class NewPresetItemModel : INewPresetItemModel
    {
        private readonly IFileInfo _file;
        /// <summary>
        /// DateTime.MinValue when the file did not exist yet, so a file created later counts as
        /// changed.
        /// </summary>
        private readonly DateTime _readTime;
        private readonly PresetApplier _presetApplier;
        private readonly ICommonSettings _commonSettings;
        private readonly IPresetPreviewManager _previewManager;

        public NewPresetItemModel(string name, string uuid, IDirectoryInfo directory, string presetFileName, PresetApplier presetApplier,
            ICommonSettings commonSettings, IPresetPreviewManager previewManager)
        {
            Name = name;
            Uuid = uuid;
            DirectoryName = directory.Name;
            // The file is reached through the folder's own file system abstraction, named
            // presetFileName inside that folder.
            _file = directory.FileSystem.FileInfo.New(System.IO.Path.Combine(directory.FullName, presetFileName));
            _readTime = _file.Exists ? _file.LastWriteTimeUtc : DateTime.MinValue;
            _presetApplier = presetApplier;
            _commonSettings = commonSettings;
            _previewManager = previewManager;
        }

        public string Name { get; private set; }

        public string Uuid { get; }

        public string Path => _file.FullName;

        public string DirectoryName { get; }

        /// <summary>
        /// Read from the settings on each access, so a change made elsewhere shows at once.
        /// </summary>
        public bool IsFavorite => _commonSettings.IsFavoritePreset(Uuid);

        public bool IsPreviewReady { get; set; }

        /// <summary>
        /// The settings of the preview shown last.
        /// </summary>
        public PresetSettings ShownPreview { get; private set; }

        public void UpdateFavorite(ref bool isFavorite)
        {
            if (isFavorite)
            {
                _commonSettings.TryAddFavoritePresets(new[] { Uuid });
            }
            else
            {
                _commonSettings.DeleteFavoritePreset(Uuid);
            }

            // The caller gets back what the settings now hold: if it passes true and
            // TryAddFavoritePresets adds nothing, it reads the stored value instead.
            isFavorite = IsFavorite;
        }

        public void UpdateName(string name)
        {
            Name = name;
        }

        public Task<bool> GetIsChangedAsync()
        {
            // Refresh drops the cached Exists and LastWriteTimeUtc; without it the check would see
            // the values from construction and never report a change.
            _file.Refresh();
            // A deleted file reports false, not changed.
            return Task.FromResult(_file.Exists && _file.LastWriteTimeUtc != _readTime);
        }

        public void ApplyTemplate(float amount)
        {
            // No locked tools are passed, so every tool takes the preset's values.
            _presetApplier.ApplyPreset(Uuid, new PresetSettings(Path, DirectoryName, amount), Name);
        }

        /// <summary>
        /// The preview shown is to be drawn again.
        /// </summary>
        public void ShowPreview()
        {
            // Only clears the flag; drawing happens wherever IsPreviewReady is watched.
            IsPreviewReady = false;
        }

        public void UpdatePreview(PresetSettings presetSettings)
        {
            ShownPreview = presetSettings;
        }

        /// <summary>
        /// A preview already made for the image and amount is kept unless isForce asks again.
        /// </summary>
        public void GeneratePreview(IPresetPreviewGenerator presetPreviewGenerator, PresetSettings presetSettings, CancellationToken cancellationToken, bool isForce = false)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // The cache key uses the exact float amount, so 0.5 and 0.51 are separate entries.
            if (!isForce && _previewManager.TryGetPreview(presetPreviewGenerator.ImageGuid, Uuid, presetSettings.Amount, out _))
            {
                return;
            }

            var preview = presetPreviewGenerator.GeneratePreview(presetSettings);
            // Checked again after the possibly long render, so a cancelled preview is never
            // cached.
            cancellationToken.ThrowIfCancellationRequested();
            // A null result is not cached, so the next call renders again.
            if (preview != null)
            {
                _previewManager.AddPreview(presetPreviewGenerator.ImageGuid, Uuid, presetSettings.Amount, preview);
            }
        }

        public void SendAnalytics(AnalyticsEventsEnum eventType, string presetName)
        {
            // Sends the name passed in, which may differ from Name.
            Analytics.Send(eventType, presetName);
        }

        /// <summary>
        /// Holds nothing that needs releasing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
