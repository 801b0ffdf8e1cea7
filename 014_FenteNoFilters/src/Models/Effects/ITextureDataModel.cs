/*
 * Holds a texture parameter value as a string, along with optional data info, a name, and
 * parameter and effect names, and raises ValueChanged. The value is updated from a file path,
 * which defaults to null, or from a resource info. Both update calls take a saveToHistory flag
 * that defaults to true, and UpdateValue also takes a clearCache flag that defaults to false.
 */
using System;
using Common.Core.DataModels;

namespace FenteNo.Filters.Models.Effects
{
    public interface ITextureDataModel
    {
        string Value { get; }

        string OptionalDataInfo { get; }

        event Action ValueChanged;

        string Name { get; }

        string ParamName { get; }

        string EffectName { get; }

        /// <summary>
        /// Updates the option data information.
        /// </summary>
        /// <param name="optionalDataInfo">The option data information.</param>
        void SetOptionalDataInfo(string optionalDataInfo);

        void RaiseUserChangedValue();

        void UpdateValue(string filePath = null, bool saveToHistory = true, bool clearCache = false);

        string GetParentFilterName();

        void UpdateTexture(ResourceInfo resourceInfo, bool saveToHistory = true);
    }
}
