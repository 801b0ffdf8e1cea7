using System;
using System.Collections.Generic;
using System.Linq;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ImageProcessing;

namespace Common.PresetsList.Models
{
    /// <summary>
    /// Applies presets to the current image and tells when the engine has rendered one.
    /// </summary>
    public class PresetApplier
    {
        private readonly IImageComposerStorage _composerStorage;

        public PresetApplier(IImageComposerStorage composerStorage)
        {
            _composerStorage = composerStorage;
            composerStorage.PresetRendered += () => PresetRendered?.Invoke();
        }

        public event Action PresetRendered;

        /// <summary>
        /// Applies the preset to the current image, if one is open; the tools named locked keep
        /// their settings.
        /// </summary>
        public void ApplyPreset(string uuid, PresetSettings settings, string name, IEnumerable<string> lockedTools = null)
        {
            _composerStorage.CurrentImageComposer?.ApplyWhitePreset(uuid, settings, name, lockedTools ?? Enumerable.Empty<string>());
        }
    }
}
