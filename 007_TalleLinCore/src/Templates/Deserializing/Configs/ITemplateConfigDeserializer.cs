/*
 * Reads template configs asynchronously: a collection config from its directory, and the root
 * categories config from one file.
 */
using System.IO.Abstractions;
using System.Threading.Tasks;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;

namespace TalleLin.Core.Templates.Deserializing.Configs;

public interface ITemplateConfigDeserializer
{
    Task<ICollectionConfig> GetCollectionConfigAsync(IDirectoryInfo directoryInfo);

    Task<ICategoriesRootConfig> GetCategoriesConfig(IFileInfo categoriesConfigFile);
}
