/*
 * Applies a chosen texture resource to an effect whose optional data is a file path string.
 * Resources that are null or have no path are ignored.
 */
using FenteNo.Filters.Helpers;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Core.Extensions;

namespace FenteNo.Filters.Models.Effects
{
    public class TextureDataModel : OptionalDataModel<string>, ITextureDataModel
    {
        public TextureDataModel(IFilterModel filter, IEffectDTO effect, ILocalHistoriesManager localHistoriesManager)
            : base(filter, effect, localHistoriesManager)
        {
        }

        public void UpdateTexture(ResourceInfo resourceInfo, bool saveToHistory = true)
        {
            string value = resourceInfo?.FilePath;

            if (resourceInfo == null || string.IsNullOrEmpty(value))
            {
                return;
            }

            string optionalDataInfo = TexturesOptionalDataHelper.GetOptionalDataInfo(resourceInfo);
            // Info is written before UpdateValue, so the prior info becomes the history original
            // and the path is recorded with the new "category:name". User-change listeners are
            // notified before the value is applied.
            SetOptionalDataInfo(optionalDataInfo);
            RaiseUserChangedValue();
            UpdateValue(value, saveToHistory, true);
        }
    }
}
