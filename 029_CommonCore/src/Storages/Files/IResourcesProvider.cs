using System.Collections.Generic;
using Common.Core.DataModels;

namespace Common.Core.Storages.Files
{
    /// <summary>
    /// Lists the resource files of one kind (textures, LUTs, camera profiles): those installed with
    /// the program, the user's own, bought ones and membership ones, and tells where they live.
    /// </summary>
    public interface IResourcesProvider
    {
        List<ResourceInfo> GetResources(string category = null);

        List<ResourceInfo> GetPromoResources();

        List<ResourceInfo> GetCustomResources(string category = null);

        List<ResourceInfo> GetPurchasedResources(string directoryPath);

        List<ResourceInfo> GetXMembershipResources(string directoryPath, IEnumerable<string> resourcesPaths);

        string GetCustomResourcesDirectoryPath();

        string GetPurchasedResourcesDirectoryPath();

        string GetXMembershipResourcesDirectoryPath();

        IEnumerable<string> GetSupportedTextureExtensions();
    }
}
