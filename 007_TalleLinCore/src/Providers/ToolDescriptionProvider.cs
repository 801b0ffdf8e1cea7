/*
 * Reads the tool description JSON from MiplToolsDescription.json in the profiles folder reported
 * by the paths provider.
 */
using System.IO;
using Common.Infrastructure.ApplicationEnvironment;
using TalleLin.Core.Effects.EffectsDescription;

namespace TalleLin.Core.Providers
{
    public class ToolDescriptionProvider : IToolDescriptionProvider
    {
        private readonly IPathsProvider _pathsProvider;
        private const string ToolsDescriptionJsonFileName = "MiplToolsDescription.json";

        public ToolDescriptionProvider(IPathsProvider pathsProvider)
        {
            _pathsProvider = pathsProvider;
        }

        public string GetDescriptionJson()
        {
            var path = Path.Combine(_pathsProvider.GetProfilesFolderPath(), ToolsDescriptionJsonFileName);
            // A missing file yields an empty string rather than null, so callers must treat empty
            // as "no description". Read errors on an existing file are not caught.
            var toolsDescriptionJson = string.Empty;

            if(File.Exists(path))
                toolsDescriptionJson = File.ReadAllText(path);

            return toolsDescriptionJson;
        }
    }
}
