using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Core.Storages.Files
{
    /// <summary>
    /// Lists the overlay textures: those installed with the program, the user's own, and those of
    /// bought and membership packs.
    /// </summary>
    public class OverlayResourcesProvider : BaseResourcesProvider
    {
        private const string PreinstallFolderName = "Overlays";

        private const string UserFolderName = "Overlays";

        private const string CustomFolderName = "Custom";

        private const string PurchasedFolderName = "Purchased";

        private const string XMembershipFolderName = "Membership";

        private static readonly string[] SupportedExtensions = { ".jpg", ".jpeg", ".png" };

        public OverlayResourcesProvider(IPathsProvider pathsProvider)
            : base(pathsProvider, new FileSystem())
        {
        }

        public override string GetPreinstallResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetAppResourcePath(), PreinstallFolderName);
        }

        public override string GetCustomResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetAppSettingsFolder(), UserFolderName, CustomFolderName);
        }

        public override string GetPurchasedResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetAppSettingsFolder(), UserFolderName, PurchasedFolderName);
        }

        public override string GetXMembershipResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetAppSettingsFolder(), UserFolderName, XMembershipFolderName);
        }

        public override IEnumerable<string> GetSupportedTextureExtensions()
        {
            return SupportedExtensions;
        }
    }
}
