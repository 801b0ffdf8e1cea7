/*
 * Declares the contract for a texture model. It exposes the current texture as a ResourceInfo and
 * raises ValueChanged with a ResourceInfo. It lists resources in separate groups: regular, promo,
 * custom, membership and purchased. It also builds ResourceInfo values for custom texture files.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Core.DataModels;

namespace BravoRix.Filters.Models.Textures
{
    public interface ITexturesModel
    {
        string TextureName { get; }
        string Name { get; }

        ResourceInfo CurrentTexture { get; }
        event Action<ResourceInfo> ValueChanged;

        ResourceInfo CreateCustomResourceInfo(string pathToFile);
        void SetTexture(ResourceInfo resourceInfo);
        void SaveToSettings(string filePath);

        string GetCustomTextureFilePath();
        string GetCustomTextureFolderPath();

        Task<bool> CheckIsCustomItemsChangedAsync();
        void ShowCustomItems();
        
        ResourceInfo LoadCustomTexture(string pathToSourceFile, string pathToOutputFile);
        string GetParentFilterName();

        IEnumerable<ResourceInfo> GetResources();
        IEnumerable<ResourceInfo> GetPromoResources();
        IEnumerable<ResourceInfo> GetCustomResources();
        IEnumerable<ResourceInfo> GetXMembershipResources();
        IEnumerable<ResourceInfo> GetPurchasedResources();

        string GetDefaultPreviewFolderPath();
        string GetDefaultSelectedPreviewFolderPath();

        /// <summary>
        /// Carries no arguments, so handlers receive no details about which textures changed.
        /// </summary>
        event Action UpdateTexturesLocks;
        void GoToShop();
    }
}
