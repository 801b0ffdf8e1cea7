using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Filters;
using Common.Infrastructure.Enums;

namespace Common.Core.DataModels
{
    /// <summary>
    /// An adjustment layer as the effects description gives it: names, description, its effect
    /// parameters and groups for ordinary, RAW and image-layer use, and its sub-layers.
    /// </summary>
    public class AdjustmentLayerInfo
    {
        public AdjustmentLayerInfo(
            string imageName,
            string infoDescription,
            string identifier,
            string name,
            string nameRaw,
            string nameOriginal,
            string nameRawOriginal,
            FilterType filterType,
            object imageRaw,
            object imageThumbnail,
            List<IEffectDTO> effectDtoList,
            List<IEffectDTO> effectImgDtoList,
            List<IEffectDTO> effectRawDtoList,
            List<EffectsGroup> effectsGroups,
            List<EffectsGroup> rawEffectsGroups,
            List<AdjustmentLayerInfo> sublayers)
        {
            ImageName = imageName;
            InfoDescription = infoDescription;
            Identifier = identifier;
            Name = name;
            NameRaw = nameRaw;
            NameOriginal = nameOriginal;
            NameRawOriginal = nameRawOriginal;
            FilterType = filterType;
            ImageRaw = imageRaw;
            ImageThumbnail = imageThumbnail;
            EffectDTOList = effectDtoList ?? new List<IEffectDTO>();
            EffectImgDTOList = effectImgDtoList ?? new List<IEffectDTO>();
            EffectRawDTOList = effectRawDtoList ?? new List<IEffectDTO>();
            EffectsGroups = effectsGroups ?? new List<EffectsGroup>();
            RawEffectsGroups = rawEffectsGroups ?? new List<EffectsGroup>();
            Child = sublayers;
        }

        public string ImageName { get; }

        /// <summary>
        /// The description, already translated.
        /// </summary>
        public string InfoDescription { get; }

        public string Identifier { get; }

        /// <summary>
        /// The translated name; NameOriginal is the name as the description spells it.
        /// </summary>
        public string Name { get; }

        public string NameRaw { get; }

        public string NameOriginal { get; }

        public string NameRawOriginal { get; }

        public FilterType FilterType { get; }

        public object ImageRaw { get; }

        public object ImageThumbnail { get; }

        public List<IEffectDTO> EffectDTOList { get; }

        public List<IEffectDTO> EffectImgDTOList { get; }

        public List<IEffectDTO> EffectRawDTOList { get; }

        public List<EffectsGroup> EffectsGroups { get; }

        public List<EffectsGroup> RawEffectsGroups { get; }

        /// <summary>
        /// The sub-layers; null when the layer has none.
        /// </summary>
        public List<AdjustmentLayerInfo> Child { get; }

        /// <summary>
        /// The groups of the ordinary and RAW parameters, as GetAllEffects lists them.
        /// </summary>
        public List<EffectsGroup> GetEffectsGroups()
        {
            return EffectsGroups.Concat(RawEffectsGroups).ToList();
        }

        /// <summary>
        /// The ordinary parameters followed by the image-layer and the RAW ones.
        /// </summary>
        public List<IEffectDTO> GetAllEffects()
        {
            return EffectDTOList.Concat(EffectImgDTOList).Concat(EffectRawDTOList).ToList();
        }
    }
}
