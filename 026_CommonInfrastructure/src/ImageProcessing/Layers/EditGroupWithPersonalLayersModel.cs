using System.Collections.Generic;
using System.Linq;
using Common.ImageProcessing.Primitives;

namespace Common.Infrastructure.ImageProcessing.Layers
{
    /// <summary>
    /// One group of people edits of an image: a layer for each person found, and a layer for
    /// each kind of group (all people, children, ...).
    /// </summary>
    public class EditGroupWithPersonalLayersModel
    {
        public EditGroupWithPersonalLayersModel(IEnumerable<ILayerModel> personalLayers,
            IReadOnlyDictionary<PersonGroupType, ILayerModel> peopleGroupLayers)
        {
            PersonalLayers = personalLayers.ToList();
            PeopleGroupLayers = peopleGroupLayers;
        }

        public IReadOnlyList<ILayerModel> PersonalLayers { get; }

        public IReadOnlyDictionary<PersonGroupType, ILayerModel> PeopleGroupLayers { get; }
    }
}
