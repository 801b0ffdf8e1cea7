using System.Collections.Generic;
using Common.ImageProcessing.Primitives;

namespace Common.ImageProcessing.Base
{
    /// <summary>
    /// The people layers of one group of people edits: a layer for each person found, and a
    /// layer for each kind of people group.
    /// </summary>
    public class EditGroupWithPersonalLayers
    {
        public EditGroupWithPersonalLayers(IReadOnlyCollection<ILayer> personalLayers, IReadOnlyDictionary<PersonGroupType, ILayer> peopleGroupLayers)
        {
            PersonalLayers = personalLayers;
            PeopleGroupLayers = peopleGroupLayers;
        }

        public IReadOnlyCollection<ILayer> PersonalLayers { get; }

        public IReadOnlyDictionary<PersonGroupType, ILayer> PeopleGroupLayers { get; }
    }
}
