/*
 * Produces category models that share one translator and the reporter passed at construction,
 * optionally seeded with an initial set of collections.
 */
using System.Collections.Generic;
using System.Linq;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;
using TalleLin.Core.Templates.Models;
using TalleLin.Core.Templates.Translator;

namespace TalleLin.Core.Templates.Factories;

internal class TemplateCategoryFactory
{
    private readonly ITemplateTranslator _templateTranslator;
    private readonly ITemplateReporter _templateReporter;

    public TemplateCategoryFactory(ITemplateReporter templateReporter)
    {
        _templateReporter = templateReporter;
        // The translator is created here rather than injected, so every category from this factory
        // shares the same instance.
        _templateTranslator = new TemplateTranslator();
    }

    public NewTemplateCategoryModel CreateCategory(ICategoryConfig config, int order)
    {
        // When no collections are given, the category is built from an empty sequence instead of
        // null.
        return CreateCategory(Enumerable.Empty<INewTemplateCollectionModel>(), config, order);
    }

    public NewTemplateCategoryModel CreateCategory(IEnumerable<INewTemplateCollectionModel> templateCollectionModels,
        ICategoryConfig config,
        int order)
    {
        return new NewTemplateCategoryModel(templateCollectionModels, config, _templateTranslator, _templateReporter,
            order);
    }
}
