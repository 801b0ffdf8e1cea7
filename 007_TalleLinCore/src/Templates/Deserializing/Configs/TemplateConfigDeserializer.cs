/*
 * Turns template JSON configs into typed objects with Newtonsoft. A categories config is read
 * straight from the given file. A collection config is found as config.json inside the given
 * folder and is stamped with that file's creation time.
 */
using System.IO.Abstractions;
using Common.Files.FileSystem;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Newtonsoft.Json;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.Base;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;

namespace TalleLin.Core.Templates.Deserializing.Configs;

public class TemplateConfigDeserializer : ITemplateConfigDeserializer
{
    private const string ConfigFileName = "config.json";
   
    public async Task<ICategoriesRootConfig?> GetCategoriesConfig(IFileInfo? categoriesConfigFile)
        => await GetConfigAsync<CategoriesRootConfig>(categoriesConfigFile).FreeContext();
    
    public async Task<ICollectionConfig?> GetCollectionConfigAsync(IDirectoryInfo directoryInfo)
        => await GetConfigAsync<TemplateCollectionConfig>(directoryInfo).FreeContext();

    private static async Task<T?> GetConfigAsync<T>(IDirectoryInfo? directoryInfo) where T : BaseConfig, new()
    {
        try
        {
            // A null or missing folder, or a missing config.json, gives null quietly. Exceptions
            // from reading or parsing are logged and also give null. The file overload used by
            // GetCategoriesConfig has no such catch.
            if (directoryInfo is { Exists: true } &&
                directoryInfo.GetFile(ConfigFileName) is { } file &&
                file.Exists)
            {
                var config = await GetConfigAsync<T>(file).FreeContext();
                config.FileCreationTime = file.CreationTime;
                return config;
            }           
        }
        catch (Exception e)
        {
            Log.Error($"Could not get {ConfigFileName} from {directoryInfo?.FullName ?? "(null)."}", e);
        }

        return null;
    }

    private static async Task<T?> GetConfigAsync<T>(IFileInfo fileInfo) where T : class, new()
    {
        // A missing file gives null without being read. DeserializeObject can also return null,
        // for example when the JSON body is the literal null.
        if (!fileInfo.Exists)
            return null;
        
        var config = await fileInfo.ReadAllTextAsync().FreeContext();
        return JsonConvert.DeserializeObject<T>(config);
    }
}
