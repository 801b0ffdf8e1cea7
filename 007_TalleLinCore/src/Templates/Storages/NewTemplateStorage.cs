/*
 * Keeps in-memory registries of presets, collections and categories, keyed by identifier strings
 * through GuidStringComparer, so each identifier maps to a single model built once by the matching
 * factory. Categories and collections are registered only when their identifier passes the GUID
 * check; templates are stored by uuid without that check. Listing methods return the stored values
 * sorted by SortedItemComparer. The constructor subscribes to the notifier, so deleted templates
 * and collections are dropped from the registries and from the models that contain them.
 */
using Common.Infrastructure.Comparers;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Images;
using TalleLin.Core.Templates.Deserializing;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;
using TalleLin.Core.Templates.Deserializing.ResourceImages;
using TalleLin.Core.Templates.Factories;
using TalleLin.Core.Templates.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;

namespace TalleLin.Core.Templates.Storages;

internal class NewTemplateStorage : INewTemplateStorage
{
	private static readonly GuidStringComparer GuidComparer = new GuidStringComparer();

	private readonly NewTemplateCategoryFactory _templateCategoryFactory;

	private readonly NewTemplateCollectionFactory _templateCollectionFactory;

	private readonly INewTemplateModelFactory _templateFactory;

	private readonly ITemplateResourceImagesProvider _imagesProvider;

	private readonly SortedItemComparer _comparer = new SortedItemComparer();

	private readonly ConcurrentDictionary<string, INewPresetModel> _allTemplates = new ConcurrentDictionary<string, INewPresetModel>(GuidComparer);

	private readonly ConcurrentDictionary<string, INewTemplateCategoryModel> _allCategories = new ConcurrentDictionary<string, INewTemplateCategoryModel>(GuidComparer);

	private readonly ConcurrentDictionary<string, INewTemplateCollectionModel> _allCollections = new ConcurrentDictionary<string, INewTemplateCollectionModel>(GuidComparer);

	private readonly INewTemplateCategoryModel _externalPresetsCategoryModel;

	private readonly INewTemplateCategoryModel _purchasedTemplatesCategoryModel;

	private readonly INewTemplateCategoryModel _xMembershipTemplatesCategoryModel;

	private readonly INewTemplateCategoryModel _marketplaceTemplatesCategoryModel;

	public NewTemplateStorage(NewTemplateCategoryFactory templateCategoryFactory, ITemplateNotifier templateNotifier, NewTemplateCollectionFactory templateCollectionFactory, INewTemplateModelFactory templateFactory, ITemplateResourceImagesProvider imagesProvider)
	{
		_templateCategoryFactory = templateCategoryFactory;
		_templateCollectionFactory = templateCollectionFactory;
		templateNotifier.TemplateDeleted += OnTemplateDeleted;
		templateNotifier.TemplateCollectionDeleted += OnTemplateCollectionDeleted;
		_templateFactory = templateFactory;
		_imagesProvider = imagesProvider;
		// These four fixed categories share one empty config with order -1. They are never put in
		// _allCategories, so GetAllCategories and TryGetCategory do not return them.
		CategoryConfig config = new CategoryConfig(string.Empty, Enumerable.Empty<string>());
		_externalPresetsCategoryModel = _templateCategoryFactory.CreateCategory(config, -1);
		_purchasedTemplatesCategoryModel = _templateCategoryFactory.CreateCategory(config, -1);
		_marketplaceTemplatesCategoryModel = _templateCategoryFactory.CreateCategory(config, -1);
		_xMembershipTemplatesCategoryModel = _templateCategoryFactory.CreateCategory(config, -1);
	}

	public async Task<INewTemplateCategoryModel> CreateCategoryAsync(IEnumerable<INewTemplateCollectionModel> templateGroupModels, ICategoryConfig config, int order)
	{
		INewTemplateCategoryModel categoryModel = null;
		string identifier = config.Identifier;
		if (StringExtensions.IsGuid(identifier))
		{
			// Awaiting a completed task adds no real wait, so the method finishes synchronously.
			await Task.CompletedTask;
			// GetOrAdd may run the factory more than once under contention, but only one model is
			// kept. The stored category then receives the children, so repeated calls with the
			// same identifier add more children to the first model instead of replacing it.
			categoryModel = _allCategories.GetOrAdd(identifier, (string k) => _templateCategoryFactory.CreateCategory(config, order));
			categoryModel.AddChildren(templateGroupModels);
		}
		// Null when the identifier is not a GUID; nothing is registered in that case.
		return categoryModel;
	}

	public Task<INewTemplateCategoryModel> CreateCategoryAsync(CategoryConfig config, int order)
	{
		return CreateCategoryAsync(Enumerable.Empty<INewTemplateCollectionModel>(), config, order);
	}

	public INewTemplateCollectionModel? CreateCollection(List<INewPresetModel> templates, IDirectoryInfo directory, ICollectionConfig config, LazyImageControl bigImage, LazyImageControl smallImage, int order)
	{
		string identifier = config.Identifier;
		if (StringExtensions.IsGuid(identifier))
		{
			// If the identifier is already registered, the existing collection is returned and the
			// templates, images and order passed here are ignored.
			return _allCollections.GetOrAdd(identifier, (string k) => _templateCollectionFactory.CreateCollection(templates, directory, config, order, bigImage, smallImage));
		}
		return null;
	}

	public INewPresetModel CreateTemplate(string name, string uuid, LazyImageControl image, IDirectoryInfo directoryInfo, int order)
	{
		// The first model for a uuid wins. A second call with the same uuid but a different name
		// returns the earlier model unchanged.
		return _allTemplates.GetOrAdd(uuid, (string k) => _templateFactory.CreateTemplate(name, uuid, image, directoryInfo, order));
	}

	public INewPresetModel? GetTemplateByGuid(string guid)
	{
		INewPresetModel? result = null;
		if (StringExtensions.IsGuid(guid))
		{
			// Lookup requires a GUID-shaped key, so a template stored under a non-GUID uuid is
			// listed by GetAllTemplates but cannot be found here.
			_allTemplates.TryGetValue(guid, out result);
		}
		return result;
	}

	public bool TryGetCategory(string guid, out INewTemplateCategoryModel? categoryModel)
	{
		categoryModel = null;
		if (StringExtensions.IsGuid(guid))
		{
			return _allCategories.TryGetValue(guid, out categoryModel);
		}
		return false;
	}

	public bool TryGetCollection(string guid, out INewTemplateCollectionModel? collection)
	{
		collection = null;
		if (StringExtensions.IsGuid(guid))
		{
			return _allCollections.TryGetValue(guid, out collection);
		}
		return false;
	}

	public IEnumerable<INewPresetModel> GetAllTemplates()
	{
		// Sorts a snapshot of the current values on each enumeration, so later additions show up
		// when the result is enumerated again.
		return _allTemplates.Values.OrderBy((INewPresetModel x) => x, _comparer);
	}

	public IEnumerable<INewTemplateCollectionModel> GetAllCollections()
	{
		return _allCollections.Values.OrderBy((INewTemplateCollectionModel x) => x, _comparer);
	}

	public IEnumerable<INewTemplateCategoryModel> GetAllCategories()
	{
		return _allCategories.Values.OrderBy((INewTemplateCategoryModel x) => x, _comparer);
	}

	public INewTemplateCategoryModel GetExternalCategory()
	{
		return _externalPresetsCategoryModel;
	}

	public INewTemplateCategoryModel GetXMembershipCategory()
	{
		return _xMembershipTemplatesCategoryModel;
	}

	public INewTemplateCategoryModel GetMarketplaceCategory()
	{
		return _marketplaceTemplatesCategoryModel;
	}

	public void RemoveCollection(INewTemplateCollectionModel collectionModel)
	{
		_allCollections.TryRemove(collectionModel.Guid, out var _);
		// Only the purchased and membership categories are checked; the external and marketplace
		// categories keep their children.
		if (_purchasedTemplatesCategoryModel.Children.Contains(collectionModel))
		{
			_purchasedTemplatesCategoryModel.RemoveChild(collectionModel);
		}
		if (_xMembershipTemplatesCategoryModel.Children.Contains(collectionModel))
		{
			_xMembershipTemplatesCategoryModel.RemoveChild(collectionModel);
		}
	}

	private void OnTemplateDeleted(INewPresetModel templateModel)
	{
		// The template is removed from the registry first and then from its collections.
		_allTemplates.TryRemove(templateModel.Guid, out var _);
		DeleteTemplateFromCollection(templateModel);
	}

	private void DeleteTemplateFromCollection(INewPresetModel templateModel)
	{
		// RemoveChild is called on every registered collection, not only on those that hold the
		// template.
		foreach (INewTemplateCollectionModel value in _allCollections.Values)
		{
			value.RemoveChild(templateModel);
		}
	}

	private void OnTemplateCollectionDeleted(INewTemplateCollectionModel collectionModel)
	{
		// Deletion notices share the same path as a direct RemoveCollection call.
		RemoveCollection(collectionModel);
	}
}
