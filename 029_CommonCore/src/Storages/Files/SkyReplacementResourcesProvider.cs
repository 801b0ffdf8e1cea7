using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Core.Storages.Files
{
    /// <summary>
    /// Lists the sky pictures for sky replacement: those installed with the program, the
    /// promotional ones, the user's own, and those of bought and membership packs.
    /// </summary>
    public class SkyReplacementResourcesProvider : BaseResourcesProvider
    {
        private const string PreinstallFolderName = "Skies";

        private const string PromoFolderName = "Promo Skies";

        private const string UserFolderName = "Skies";

        private const string CustomFolderName = "Custom";

        private const string PurchasedFolderName = "Purchased";

        private const string XMembershipFolderName = "Membership";

        private static readonly string[] SupportedExtensions = { ".jpg", ".jpeg", ".png" };

        public SkyReplacementResourcesProvider(IPathsProvider pathsProvider)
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

        protected override string GetPromoResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetAppResourcePath(), PromoFolderName);
        }
    }
}
