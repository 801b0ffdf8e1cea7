/*
 * Main query surface over presets: categories, collections and presets by group, lookups by guid,
 * and creation of user presets. InitAsync, CreateUserTemplateModelAsync and ReloadXMembershipAsync
 * are the async calls, and every getter is synchronous.
 */
using System.Collections.Generic;
using Common.Core.Enums;
using Common.ImageProcessing.Base.Edits;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;
using TalleLin.Core.Templates.Models;
using TalleLin.Core.Templates.Deserializing;
using System.Threading.Tasks;
using TalleLin.Core.Templates.Storages;

namespace TalleLin.Core.Templates.Interfaces;

public interface IPresetsProvider
{
    string TemplateCollectionsFolderPath { get; }
    
    IReadOnlyCollection<ICategoryConfig> CategoriesCollection { get; }

    Task InitAsync();

    IEnumerable<INewTemplateCategoryModel> GetAllCategories();

    IReadOnlyCollection<INewTemplateCollectionModel> GetExternalCollections();

    IReadOnlyCollection<INewPresetModel> GetFavoriteTemplates();

    IReadOnlyCollection<INewPresetModel> GetUserTemplates();

    IReadOnlyCollection<INewPresetModel> GetLegacyTemplates();

    /// <summary>
    /// The GetIsAny calls return only a bool, so callers can test whether a group has items without
    /// fetching the collection.
    /// </summary>
    bool GetIsAnyFavoriteTemplates();

    bool GetIsAnyXMembershipTemplates();

    bool GetIsAnyUserTemplates();

    bool GetIsAnyLegacyTemplates();
    
    INewPresetModel GetTemplateByGuid(string guid);

    INewTemplateCollectionModel GetCollectionByGuid(string guid);

    /// <summary>
    /// Reverse lookup: finds the collection that holds the given preset.
    /// </summary>
    INewTemplateCollectionModel GetCollectionByTemplate(INewPresetModel model);

    IEnumerable<INewTemplateCollectionModel> GetXMembershipCollections();

    INewTemplateCategoryModel GetExternalCategory();

    INewTemplateCategoryModel GetMarketplaceCategory();

    Task<INewPresetModel> CreateUserTemplateModelAsync(string pathToPreset);

    Task ReloadXMembershipAsync();

    PresetInfo GetCurrentPresetInfo();

    /// <summary>
    /// Synchronous and by name, whereas CreateUserTemplateModelAsync builds a model from a preset
    /// path asynchronously.
    /// </summary>
    void CreateTemplate(string name);

    IEnumerable<INewPresetModel> GetTemplatesByTemplateType(PresetType type);
}
