using System.IO.Abstractions;

namespace Common.PresetsList.Models.Interfaces
{
    public interface INewPresetItemModelFactory
    {
        /// <summary>
        /// The preset kept in the folder under its uuid.
        /// </summary>
        INewPresetItemModel CreatePresetItem(string name, string uuid, IDirectoryInfo directoryInfo);

        /// <summary>
        /// A preset made from the current edit before it is saved.
        /// </summary>
        INewPresetItemModel CreateTemporaryPreset(string name, IDirectoryInfo directoryInfo);
    }
}
