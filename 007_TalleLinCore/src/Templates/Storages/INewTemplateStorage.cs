/*
 * Creates template models and finds them by guid or lists them. GetTemplateByGuid returns the
 * preset directly, while TryGetCategory and TryGetCollection return a bool and pass the result
 * through an out parameter.
 */
using TalleLin.Core.Templates.Deserializing.Configs.DataModels;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;
using TalleLin.Core.Templates.Models;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Threading.Tasks;
using Common.Infrastructure.Images;

namespace TalleLin.Core.Templates.Storages;

public interface INewTemplateStorage
{
    /// <summary>
    /// Overload taking collections and the config interface; the next takes a concrete
    /// CategoryConfig and no collections.
    /// </summary>
    Task<INewTemplateCategoryModel> CreateCategoryAsync(
        IEnumerable<INewTemplateCollectionModel> templateGroupModels,
        ICategoryConfig config,
        int order);

    Task<INewTemplateCategoryModel> CreateCategoryAsync(CategoryConfig config, int order);

    INewTemplateCollectionModel CreateCollection(
        List<INewPresetModel> templates,
        IDirectoryInfo directory,
        ICollectionConfig config,
        LazyImageControl bigImage,
        LazyImageControl smallImage,
        int order);

    /// <summary>
    /// Takes the same parameters as INewTemplateModelFactory.CreateTemplate.
    /// </summary>
    INewPresetModel CreateTemplate(
        string name,
        string uuid,
        LazyImageControl image,
        IDirectoryInfo directoryInfo,
        int order);

    IEnumerable<INewPresetModel> GetAllTemplates();

    INewPresetModel GetTemplateByGuid(string guid);

    bool TryGetCategory(string guid, out INewTemplateCategoryModel categoryModel);

    bool TryGetCollection(string guid, out INewTemplateCollectionModel collection);

    IEnumerable<INewTemplateCollectionModel> GetAllCollections();

    IEnumerable<INewTemplateCategoryModel> GetAllCategories();

    /// <summary>
    /// Collections are the only model this contract can remove; categories and presets have no
    /// remove call here.
    /// </summary>
    void RemoveCollection(INewTemplateCollectionModel collectionModel);

    INewTemplateCategoryModel GetExternalCategory();

    INewTemplateCategoryModel GetXMembershipCategory();

    INewTemplateCategoryModel GetMarketplaceCategory();
}
