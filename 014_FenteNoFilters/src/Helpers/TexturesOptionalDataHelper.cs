/*
 * Converts between texture identities and the "category:name" string kept in an effect's
 * OptionalDataInfo. GetOptionalDataInfo joins Category and Name with a colon. GetResourceInfo
 * splits a data model's OptionalDataInfo back apart at its first colon and passes the model's
 * Value, the name and the category to a new ResourceInfo.
 */
using Common.Core.DataModels;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models.Effects;

namespace FenteNo.Filters.Helpers
{
    public static class TexturesOptionalDataHelper
    {
        public static string GetOptionalDataInfo(ResourceInfo resourceInfo)
        {
            return resourceInfo.Category + ":" + resourceInfo.Name;
        }

        public static string GetOptionalDataInfo(ITextureItem textureItem)
        {
            return textureItem.Category + ":" + textureItem.Name;
        }

        public static ResourceInfo GetResourceInfo(ITextureDataModel dataModel)
        {
            string value = dataModel.Value;
            string optionalDataInfo = dataModel.OptionalDataInfo;
            string category = GetCategory(optionalDataInfo);
            string name = GetName(optionalDataInfo);

            return new ResourceInfo(value, name, category);
        }

        /// <summary>
        /// Extension on string. Returns null for null, empty or colon-free input; otherwise returns
        /// everything after the first colon, so "Paper:Grain:2" gives "Grain:2" while its category
        /// is "Paper".
        /// </summary>
        public static string GetName(this string optionalDataInfo)
        {
            if (!IsValidData(optionalDataInfo))
            {
                return null;
            }

            return CreateName(optionalDataInfo);
        }

        private static string GetCategory(string optionalDataInfo)
        {
            if (!IsValidData(optionalDataInfo))
            {
                return null;
            }

            return CreateCategory(optionalDataInfo);
        }

        private static string CreateName(string optionalDataInfo)
        {
            int startIndex = optionalDataInfo.IndexOf(":", System.StringComparison.Ordinal) + 1;
            return optionalDataInfo.Remove(0, startIndex);
        }

        private static string CreateCategory(string optionalDataInfo)
        {
            int endIndex = optionalDataInfo.IndexOf(":", System.StringComparison.Ordinal);
            return optionalDataInfo.Remove(endIndex);
        }

        /// <summary>
        /// Guards both Create methods: without a colon, IndexOf returns -1 and Remove(-1) in
        /// CreateCategory would throw.
        /// </summary>
        private static bool IsValidData(string optionalDataInfo)
        {
            return !string.IsNullOrEmpty(optionalDataInfo) && optionalDataInfo.Contains(":");
        }
    }
}
