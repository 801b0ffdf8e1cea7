using Common.Core.Interfaces;

namespace Common.Core.Storages
{
    public class PresetsStorage : IPresetsStorage
    {
        /// <summary>
        /// The type name of the presets tab shown last; null before one is shown.
        /// </summary>
        public string CurrentPresetTab { get; private set; }

        public void SetCurrentPresetTab(string tabTypeName)
        {
            CurrentPresetTab = tabTypeName;
        }
    }
}
