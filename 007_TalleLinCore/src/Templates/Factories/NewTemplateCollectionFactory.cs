/*
 * Builds collection models by combining the caller's presets, folder, config and images with the
 * navigation manager and one translator that lasts as long as the factory.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels;
using TalleLin.Core.Templates.Models;
using TalleLin.Core.Templates.Navigation;
using Common.Infrastructure.Images;
using Common.Infrastructure.Interfaces.Managers;
using TalleLin.Core.Templates.Translator;

namespace TalleLin.Core.Templates.Factories;

internal class NewTemplateCollectionFactory
{
    private readonly INavigationManager _navigationManager;
    private readonly ITemplateTranslator _templateTranslator = new TemplateTranslator();

    public NewTemplateCollectionFactory(INavigationManager navigationManager)
    {
        _navigationManager = navigationManager;
    }

    public INewTemplateCollectionModel CreateCollection(List<INewPresetModel> templates, IDirectoryInfo directory,
        ICollectionConfig config, int order, LazyImageControl bigImage, LazyImageControl smallImage)
    {
        // The templates list is passed on as is, so the collection model holds the caller's own
        // list rather than a copy.
        return new NewTemplateCollectionModel(templates, directory, config, bigImage, smallImage, _navigationManager,
            _templateTranslator, order);
    }
}
