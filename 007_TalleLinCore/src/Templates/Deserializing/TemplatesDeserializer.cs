/*
 * Builds template category, collection and preset models from a folder tree, guided by config
 * files. CreateCategoriesAsync reads the categories config, keeps its category list in
 * CategoriesCollection, and maps each category to the child folders named by its collection
 * identifiers. Each such folder becomes a collection through its own collection config, and each
 * subfolder matching the template pattern becomes a template read from its preset JSON. The
 * template storage creates every model. Null results are dropped at each level, and an empty
 * category or collection is dropped unless its config is a promo version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Common.Core.Interfaces;
using Common.Files.FileSystem;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Images;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.LocalizableStrings;
using Common.Infrastructure.Logics.Loggers;

using Newtonsoft.Json;

using TalleLin.Core.Templates.Deserializing;
using TalleLin.Core.Templates.Deserializing.Configs;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;
using TalleLin.Core.Templates.Deserializing.ResourceImages;
using TalleLin.Core.Templates.Models;
using TalleLin.Core.Templates.Storages;

namespace TalleLin.Core.Templates.Deserializing
{
  public class TemplatesDeserializer(
    IFileSystem fileSystemApi,
    IPresetsStorage presetsStorage,
    IAppSettings appSettings,
    ITemplateConfigDeserializer configDeserializer,
    ITemplateResourceImagesProvider imagesProvider,
    INewTemplateStorage templateStorage) : ITemplatesDeserializer
  {
    private readonly IFileSystem _fileSystemApi = fileSystemApi;
    private readonly IPresetsStorage _presetsStorage = presetsStorage;
    private readonly ITemplateConfigDeserializer _configDeserializer = configDeserializer;
    private readonly ITemplateResourceImagesProvider _imagesProvider = imagesProvider;
    private readonly INewTemplateStorage _templateStorage = templateStorage;

    //NOTE: Do not change _templatePattern. New template do not have extensions.
    private readonly string _templatePattern = $"*{appSettings.TemplateExtension}";
    /// <summary>
    /// Used only for the recursive search inside a preset folder, when the default preset name is a
    /// directory rather than a file.
    /// </summary>
    private readonly string _presetPattern = $"*{appSettings.PresetExtensionWithDot}";
    /// <summary>
    /// Joined to each template folder path to find that template's preset.
    /// </summary>
    private readonly string _presetName = appSettings.DefaultPresetName;
    /// <summary>
    /// Orders the templates inside each collection.
    /// </summary>
    private readonly SortedItemComparer _comparer = new();

    // Temporary solution until there is no service only for localisation of categories titles.
    public IReadOnlyCollection<ICategoryConfig> CategoriesCollection { get; private set; } = new List<ICategoryConfig>();

    #region Public Methods

    public IAsyncEnumerable<INewTemplateCategoryModel> CreateCategoriesAsync(string folderPath, IFileInfo categoriesConfigFile)
    {
      // CreateDirectory on a folder that already exists returns its info, so nothing is created
      // here. A missing folder gives an empty sequence.
      if (_fileSystemApi.Directory.Exists(folderPath))
      {
        IDirectoryInfo dir = _fileSystemApi.Directory.CreateDirectory(folderPath);
        return CreateCategoriesAsync(dir, categoriesConfigFile);
      }
      return AsyncEnumerable.Empty<INewTemplateCategoryModel>();
    }

    public async IAsyncEnumerable<INewTemplateCategoryModel> CreateCategoriesAsync(IDirectoryInfo directory, IFileInfo categoriesConfigFile)
    {
      // Missing inputs yield nothing and leave CategoriesCollection as it was.
      if (directory == null || !directory.Exists || categoriesConfigFile == null || !categoriesConfigFile.Exists)
      {
        yield break;
      }

      INewTemplateCategoryModel category = null;

      var config = await _configDeserializer.GetCategoriesConfig(categoriesConfigFile).FreeContext();
      // Becomes null when the config is null. In that case categories is null and nothing is
      // yielded.
      CategoriesCollection = config?.CategoriesCollection;

      // Each configured category reads its collections under the root directory, and the select
      // index becomes the category order. A category that comes back null is dropped in the loop below,
      // so the indexes that are yielded can have gaps.
      var categories = CategoriesCollection?.Select((config, i) => GetCategoryAsync(config, directory, i)).WhereNotNull().ToAsyncEnumerable();

      if (categories != null)
      {
        // Each task is awaited before the next one, so categories come out in config order.
        await foreach (var task in categories)
        {
          if ((category = await task.FreeContext()) != null)
          {
            yield return category;
          }
        }
      }
    }

    /// <summary>
    /// Passes no lookup, so the template's order is int.MaxValue.
    /// </summary>
    public ValueTask<INewPresetModel> GetUserTemplateAsync(IDirectoryInfo directoryInfo)
    {
      return GetTemplateAsync(directoryInfo, null);
    }

    /// <summary>
    /// Same call as GetUserTemplateAsync: no lookup, order int.MaxValue.
    /// </summary>
    public ValueTask<INewPresetModel> GetLegacyTemplateAsync(IDirectoryInfo directoryInfo)
    {
      return GetTemplateAsync(directoryInfo, null);
    }

    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Every collection in the category gets the category's order. Identifiers with no matching
    /// child folder, and folders whose collection comes back null, are skipped. Returns null when
    /// no collection remains and the config is not a promo version.
    /// </summary>
    private async ValueTask<INewTemplateCategoryModel> GetCategoryAsync(ICategoryConfig config, IDirectoryInfo directoryInfo, int order)
    {
      // The category's collections are the folders named by their identifiers.
      var templates = (await (config?.Collections ?? new List<string>())
        .Select(identifier => directoryInfo.GetChildDir(identifier)).WhereNotNull()
        .ToAsyncEnumerable(dir => GetTemplateCollectionAsync(dir, order)).ToArrayAsync().FreeContext()).WhereNotNull().ToArray();

      //NOTE: This checking is a temporary solution.
      //NOTE: This checking is for templates presence settings.
      if (templates.Length == 0
        && (config == null || !config.IsPromoVersion))
      {
        return null;
      }

      LazyImageControl image = null;

      var titleTemplate = LocalizableString.GetFormattableString(config?.Title);
      var title = LocalizableString.GetString(titleTemplate);

      var category = await _templateStorage.CreateCategoryAsync(templates, config, order).FreeContext();

      return category;
    }

    /// <summary>
    /// Returns null unless the folder has a collection config with a non-empty Name. The lookup
    /// built from config.Templates is passed to every template to look up its order by folder name.
    /// </summary>
    public async ValueTask<INewTemplateCollectionModel> GetTemplateCollectionAsync(IDirectoryInfo directoryInfo, int order)
    {
      var config = await _configDeserializer.GetCollectionConfigAsync(directoryInfo).FreeContext();

      if (config == null || string.IsNullOrEmpty(config.Name))
      {
        return null;
      }

      var lookup = config.Templates.ToIndexedDictionary();

      // Only direct subfolders matching the template pattern are read.
      var select = directoryInfo.EnumerateDirectories(_templatePattern)
        .ToAsyncEnumerable(dir => GetTemplateAsync(dir, lookup))
        .Where(x => x != null);

      // The sort runs on the models' ISortedItem view. Null results from GetTemplateAsync are
      // dropped before the sort.
      var templates = await select.OrderBy(x => (ISortedItem)x, _comparer).ToListAsync().FreeContext();

      //NOTE: This checking is a temporary solution.
      //NOTE: This checking is for templates presence settings.
      if (!templates.HasItems() && !config.IsPromoVersion)
      {
        return null;
      }

      // The collection is built from the sorted templates, its folder, its config and the order
      // passed in by the category.
      return _templateStorage.CreateCollection(templates, directoryInfo, config, null, null, order);
    }

    /// <summary>
    /// Returns null when no preset file is found. Any exception while reading or parsing the preset
    /// is logged as a warning and also gives null, so one bad template does not stop its
    /// collection.
    /// </summary>
    private async ValueTask<INewPresetModel> GetTemplateAsync(IDirectoryInfo directoryInfo, IDictionary<string, int> parentOrder)
    {
      string directoryPath = directoryInfo.FullName;
      string presetFilePath = PresetFilePath(directoryPath);

      if (string.IsNullOrEmpty(presetFilePath))
      {
        return null;
      }

      try
      {
        var presetFileInfo = _fileSystemApi.FileInfo.New(presetFilePath);

        if (!presetFileInfo.Exists)
        {
          return null;
        }

        var text = await presetFileInfo.ReadAllTextAsync().FreeContext();
        var configModel = JsonConvert.DeserializeObject<TemplateRootConfig>(text);
        // Uses the folder name, not the preset's Name, as the key into the parent lookup.
        int order = GetOrder(parentOrder, directoryInfo.Name);
        return CreateTemplateModel(configModel.Name, configModel.Uuid, directoryInfo, null, order);
      }
      catch (Exception e)
      {
        Log.Warning($"Cannot get template from directory: {directoryInfo.FullName}.", e);
        return null;
      }
    }

    private string PresetFilePath(string directoryPath)
    {
      // The default preset name may be either a file or a folder inside the template folder.
      // GetPresetFilePath resolves which one it is.
      string filePath = Path.Combine(directoryPath, _presetName);
      return GetPresetFilePath(filePath);
    }

    private INewPresetModel CreateTemplateModel(string name, string uuid, IDirectoryInfo directoryInfo, LazyImageControl image, int order)
    {
      return _templateStorage.CreateTemplate(name, uuid, image, directoryInfo, order);
    }

    /// <summary>
    /// Returns the path itself when it is a file. When it is a folder, returns the first file
    /// matching the preset pattern found anywhere below it, or null if there is none. Otherwise
    /// returns an empty string, which GetTemplateAsync treats as no preset.
    /// </summary>
    private string GetPresetFilePath(string presetPath)
    {
      string filePath = string.Empty;

      if (_fileSystemApi.File.Exists(presetPath))
      {
        filePath = presetPath;
      }
      else if (_fileSystemApi.Directory.Exists(presetPath))
      {
        filePath = _fileSystemApi.Directory.EnumerateFiles(presetPath, _presetPattern, SearchOption.AllDirectories).FirstOrDefault();
      }

      return filePath;
    }

    /// <summary>
    /// Example: with parentOrder {"A": 0, "B": 1}, the name "B" gives 1, while "C" or a null lookup
    /// gives int.MaxValue.
    /// </summary>
    private static int GetOrder(IDictionary<string, int> parentOrder, string name)
    {
      if (parentOrder == null || !parentOrder.TryGetValue(name, out var order))
      {
        return int.MaxValue;
      }

      return order;
    }

    #endregion Private Methods
  }
}
