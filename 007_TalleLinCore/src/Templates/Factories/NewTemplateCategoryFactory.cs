/*
 * Builds category models that all share one translator, created by this factory, and the reporter
 * given at construction. The overload without collections starts a category from an empty
 * sequence, so collections can be added later or never.
 */
using System.Collections.Generic;
using System.Linq;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;
using TalleLin.Core.Templates.Models;
using TalleLin.Core.Templates.Translator;

namespace TalleLin.Core.Templates.Factories;

internal class NewTemplateCategoryFactory
{
    private readonly ITemplateReporter _templateReporter;
    private readonly ITemplateTranslator _templateTranslator;

    public NewTemplateCategoryFactory(ITemplateReporter templateReporter)
    {
        _templateReporter = templateReporter;
        // The translator is created here rather than passed in, and this one instance is reused
        // for every category the factory builds.
        _templateTranslator = new TemplateTranslator();
    }

    public NewTemplateCategoryModel CreateCategory(ICategoryConfig config, int order)
    {
        // An empty sequence is passed instead of null, so the category always receives a
        // collection source.
        return CreateCategory(Enumerable.Empty<INewTemplateCollectionModel>(), config, order);
    }

    public NewTemplateCategoryModel CreateCategory(IEnumerable<INewTemplateCollectionModel> templateCollectionModels,
        ICategoryConfig config, int order)
    {
        return new NewTemplateCategoryModel(templateCollectionModels, config, _templateTranslator,
            _templateReporter, order);
    }
}
