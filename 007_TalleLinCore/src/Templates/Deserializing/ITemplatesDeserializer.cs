/*
 * Turns template folders and config files into category, collection and preset models. Categories
 * come back as an async stream, so consumers use await foreach and receive each category as it is
 * produced.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Threading.Tasks;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;
using TalleLin.Core.Templates.Models;
using Common.Infrastructure.Images;

namespace TalleLin.Core.Templates.Deserializing;

public interface ITemplatesDeserializer
{
    IReadOnlyCollection<ICategoryConfig> CategoriesCollection { get; }

    IAsyncEnumerable<INewTemplateCategoryModel> CreateCategoriesAsync(
        string folderPath,
        IFileInfo categoriesConfigFile);

    /// <summary>
    /// Same as the previous overload but takes an IDirectoryInfo instead of a folder path string.
    /// </summary>
    IAsyncEnumerable<INewTemplateCategoryModel> CreateCategoriesAsync(
        IDirectoryInfo directory,
        IFileInfo categoriesConfigFile);

    /// <summary>
    /// These calls return ValueTask, which should be awaited only once.
    /// </summary>
    ValueTask<INewPresetModel> GetUserTemplateAsync(IDirectoryInfo directoryInfo);

    ValueTask<INewPresetModel> GetLegacyTemplateAsync(IDirectoryInfo directoryInfo);

    ValueTask<INewTemplateCollectionModel> GetTemplateCollectionAsync(IDirectoryInfo directoryInfo, int order);
}
