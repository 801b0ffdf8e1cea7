/*
 * Builds every folder from one kind name: the installed folder sits under the program's resources,
 * and the custom, bought and membership folders are named subfolders of that kind's folder under
 * settings. The public constructor uses Overlays; the protected one lets a subclass such as the
 * sky provider pick another name, so Skies gives settings/Skies/Purchased.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Core.Storages.Files
{
    /// <summary>
    /// Lists the overlay textures: those installed with the program, the user's own, and those of
    /// bought and membership packs, each in a folder named for the textures' kind.
    /// </summary>
    public class OverlayResourcesProvider : BaseResourcesProvider
    {
        /// <summary>
        /// Custom files are read only from the top of this folder, so their category is Custom.
        /// </summary>
        private const string CustomFolderName = "Custom";

        private const string PurchasedFolderName = "Purchased";

        private const string XMembershipFolderName = "Membership";

        /// <summary>
        /// Fewer formats than the light textures; matched ignoring case.
        /// </summary>
        private static readonly string[] SupportedExtensions = { ".jpg", ".jpeg", ".png" };

        private readonly string _folderName;

        public OverlayResourcesProvider(IPathsProvider pathsProvider)
            : this(pathsProvider, "Overlays")
        {
        }

        protected OverlayResourcesProvider(IPathsProvider pathsProvider, string folderName)
            : base(pathsProvider, new FileSystem())
        {
            // Set once here and read by every path getter, so the kind name cannot change after
            // construction.
            _folderName = folderName;
        }

        public override string GetPreinstallResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetAppResourcePath(), _folderName);
        }

        public override string GetCustomResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetAppSettingsFolder(), _folderName, CustomFolderName);
        }

        public override string GetPurchasedResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetAppSettingsFolder(), _folderName, PurchasedFolderName);
        }

        public override string GetXMembershipResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetAppSettingsFolder(), _folderName, XMembershipFolderName);
        }

        public override IEnumerable<string> GetSupportedTextureExtensions()
        {
            return SupportedExtensions;
        }
    }
}
