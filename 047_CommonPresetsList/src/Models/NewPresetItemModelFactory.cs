/*
 * Builds preset models that share one applier, settings store and preview cache; each preset's
 * file takes the app's default preset name inside its own folder.
 */
using System;
using System.IO.Abstractions;
using Common.Infrastructure.Interfaces;
using Common.PresetsList.Models.Interfaces;
using Common.PresetsList.Models.PresetPreview.Cache;
using Common.Settings;

namespace Common.PresetsList.Models
{
    public class NewPresetItemModelFactory : INewPresetItemModelFactory
    {
        private readonly IAppSettings _appSettings;
        private readonly PresetApplier _presetApplier;
        private readonly ICommonSettings _commonSettings;
        private readonly IPresetPreviewManager _previewManager;

        public NewPresetItemModelFactory(IAppSettings appSettings, PresetApplier presetApplier, ICommonSettings commonSettings, IPresetPreviewManager previewManager)
        {
            _appSettings = appSettings;
            _presetApplier = presetApplier;
            _commonSettings = commonSettings;
            _previewManager = previewManager;
        }

        /// <summary>
        /// The folder tells presets apart, because the file name is the same for each.
        /// </summary>
        public INewPresetItemModel CreatePresetItem(string name, string uuid, IDirectoryInfo directoryInfo) =>
            new NewPresetItemModel(name, uuid, directoryInfo, _appSettings.DefaultPresetName, _presetApplier, _commonSettings, _previewManager);

        /// <summary>
        /// A new GUID string serves as the uuid, so the temporary preset starts with no favourite
        /// mark and no cached previews.
        /// </summary>
        public INewPresetItemModel CreateTemporaryPreset(string name, IDirectoryInfo directoryInfo) =>
            CreatePresetItem(name, Guid.NewGuid().ToString(), directoryInfo);
    }
}
