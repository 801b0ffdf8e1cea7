using System.IO;
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.Core.Storages.Files
{
    /// <summary>
    /// Lists the sky pictures for sky replacement as the overlays are listed, in "Skies" folders,
    /// and the promotional ones besides.
    /// </summary>
    public class SkyReplacementResourcesProvider : OverlayResourcesProvider
    {
        private const string PromoFolderName = "Promo Skies";

        public SkyReplacementResourcesProvider(IPathsProvider pathsProvider)
            : base(pathsProvider, "Skies")
        {
        }

        protected override string GetPromoResourcesDirectoryPath()
        {
            return Path.Combine(PathsProvider.GetAppResourcePath(), PromoFolderName);
        }
    }
}
