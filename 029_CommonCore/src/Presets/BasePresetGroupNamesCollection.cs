using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.Interfaces;

namespace Common.Core.Presets
{
    /// <summary>
    /// The groups of looks of a preset list, one per member of TEnum that the subclass lists in
    /// Data; a group's id is its enum value and its name the member's name.
    /// </summary>
    public abstract class BasePresetGroupNamesCollection<TEnum> : IGroupPresetNamesCollection
        where TEnum : struct, Enum
    {
        protected abstract List<GroupPreset> Data { get; }

        public virtual GroupPreset? GetPresetByName(string groupName)
        {
            return Data.FirstOrDefault(x => x.Name == groupName);
        }

        public virtual GroupPreset? GetPresetById(int value)
        {
            return Data.FirstOrDefault(x => x.Id == value);
        }

        public virtual IEnumerable<GroupPreset> GetAllGroupPresets()
        {
            return Data;
        }

        protected abstract string GetFolderName(TEnum presetsGroup);

        protected abstract string GetResourceImageName(TEnum group);

        /// <summary>
        /// A visible group that is not one of the fixed ones, with the folder and picture the
        /// subclass names for it.
        /// </summary>
        protected GroupPreset CreateGroup(TEnum group)
        {
            return new GroupPreset(Convert.ToInt32(group), group.ToString(), true, false, false, GetResourceImageName(group), false, GetFolderName(group));
        }
    }
}
