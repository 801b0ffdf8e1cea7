/*
 * Path provider whose cache folder is PluginCache under the app-data folder, so it works without
 * any catalog being set.
 */
using System.IO;

namespace FenteNo.DAM.Infrastructure.Common
{
    public class PluginPathsProvider : DAMPathsProvider
    {
        public PluginPathsProvider(string applicationName)
            : base(applicationName)
        {
        }

        public override string GetCacheFolderPath()
        {
            return Path.Combine(GetSystemAppDataFolderPath(), GetApplicationDataFolderName(), "PluginCache");
        }
    }
}
