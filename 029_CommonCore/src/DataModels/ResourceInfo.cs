using System.Collections.Generic;
using System.IO;

namespace Common.Core.DataModels
{
    /// <summary>
    /// One resource file (a texture, a LUT, a camera profile): its path, its shown name, its
    /// category, and whether it is promotional, purchased or part of the membership.
    /// </summary>
    public class ResourceInfo
    {
        public ResourceInfo(string filePath)
            : this(filePath, GetNameFromPath(filePath), null)
        {
        }

        public ResourceInfo(string filePath, string category)
            : this(filePath, GetNameFromPath(filePath), category)
        {
        }

        public ResourceInfo(string filePath, string name, string category)
        {
            FilePath = filePath;
            Name = name;
            Category = category;
        }

        public string FilePath { get; }

        public string Name { get; }

        public string Category { get; }

        public string Identifier { get; set; }

        public bool IsPromo { get; set; }

        public bool IsPurchased { get; set; }

        public bool IsXMembership { get; set; }

        public string PurchaseLink { get; set; }

        public string MarketplaceProductId { get; set; }

        public IReadOnlyList<string> Tags { get; set; } = new List<string>();

        private static string GetNameFromPath(string filePath)
        {
            return string.IsNullOrEmpty(filePath) ? filePath : Path.GetFileNameWithoutExtension(filePath);
        }
    }
}
