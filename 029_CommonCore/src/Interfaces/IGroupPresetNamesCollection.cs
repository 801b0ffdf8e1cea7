using System.Collections.Generic;
using Common.Core.DataModels;

namespace Common.Core.Interfaces
{
    public interface IGroupPresetNamesCollection
    {
        GroupPreset GetPresetByName(string groupName);

        GroupPreset GetPresetById(int value);

        IEnumerable<GroupPreset> GetAllGroupPresets();
    }
}
