/*
 * Copies a chosen texture file into the resources provider's custom directory, creating that
 * directory when it is missing and overwriting any file with the same name.
 */
using System;
using System.IO;
using Common.Core.Storages.Files;
using Common.Infrastructure.Logics.Loggers;

namespace BravoRix.Filters.Models.Textures
{
    public class TexturesSaver
    {
        private readonly IResourcesProvider _resourcesProvider;

        public TexturesSaver(IResourcesProvider resourcesProvider)
        {
            _resourcesProvider = resourcesProvider;
        }

        public bool TrySaveToCustomResources(string pathToSourceFile, string pathToOutputFile, out string resultFile)
        {
            var directory = _resourcesProvider.GetCustomResourcesDirectoryPath();
            // Only the file name of the output path is used, so D:\x\sky.jpg is copied into the
            // custom directory as sky.jpg.
            string fileName = Path.GetFileName(pathToOutputFile);
            resultFile = null;

            // A path ending in a separator yields an empty name, so the copy is skipped and the
            // method returns false.
            if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    string fullPath = Path.Combine(directory, fileName);
                    File.Copy(pathToSourceFile, fullPath, true);
                    resultFile = fullPath;
                    return true;
                }
                catch (Exception ex)
                {
                    // Any exception from creating the folder or copying is logged as a warning and
                    // reported as false, with resultFile left null.
                    Log.Warning(ex.Message);
                }
            }

            return false;
        }
    }
}
