/*
 * Turns a preset item into a full template model. It resolves the template type from the item's
 * folder, picks a translator for that type and injects the shared services every model needs.
 * Regular templates go through CreateTemplate, which first asks the item factory for a preset by
 * name, uuid and folder. The temporary template reuses one fixed folder and a translated default
 * name. Both paths end in CreateTemplateModel, so type resolution and translator choice work the
 * same way for both.
 */
using System.IO.Abstractions;
using Common.PresetsList.Models;
using TalleLin.Core.Templates.Dialogs;
using TalleLin.Core.Templates.Models;
using TalleLin.Core.Templates.Translator;
using Common.Infrastructure.Images;
using Common.Infrastructure.Interfaces.Models;
using Common.ImageProcessing.Base;
using Common.PresetsList.Models.Interfaces;
using Common.Web.Interfaces;
using TalleLin.Core.Templates.Interfaces;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Localizer.Helpers;

namespace TalleLin.Core.Templates.Factories;

internal class NewTemplateModelFactory : INewTemplateModelFactory
{
    private readonly INewPresetItemModelFactory _presetItemModelFactory;
    private readonly TemplateNotifier _templateNotifier;
    private readonly PresetApplier _presetApplier;
    private readonly IPresetsHandler _presetsHandler;
    private readonly IImageComposerStorage _imageStorage;
    private readonly IPresetDialog _templateDialog;

    private readonly IRightPanelNavigationModel _rightPanelNavigationModel;
    private readonly ITemplateTypeResolver _templateTypeResolver;
    private readonly IExtensionsManager _extensionsManager;
    private readonly IDirectoryInfo _temporaryDirectory;
    private readonly IDispatcher _dispatcher;
    private readonly ITemplateImageCreator _templateImageCreator;
    private readonly IPresetPreviewComposerCreator _presetPreviewComposerCreater;
    private readonly TemplateTranslator _templateTranslator = new();
    private readonly OriginalStringToOriginalTranslator _originalTranslator = new();
    /// <summary>
    /// The name is translated once, when the factory is built, and that same string is reused for
    /// every temporary preset.
    /// </summary>
    private readonly string _temporaryTemplateName = "My Preset".Translate();
    public NewTemplateModelFactory(INewPresetItemModelFactory presetItemModelFactory,
        PresetApplier presetApplier, TemplateNotifier templateNotifier, IPresetDialog templateDialog,
        IFileSystem fileSystemApi, IPresetsHandler presetsHandler,

        IRightPanelNavigationModel rightPanelNavigationModel, ITemplateTypeResolver templateTypeResolver,
        IExtensionsManager extensionsManager, IDispatcher dispatcher, ITemplateImageCreator templateImageCreator,
        IPresetPreviewComposerCreator presetPreviewComposerCreater, IImageComposerStorage imageStorage)
    {
        _presetItemModelFactory = presetItemModelFactory;
        _templateNotifier = templateNotifier;
        _templateDialog = templateDialog;

        _rightPanelNavigationModel = rightPanelNavigationModel;
        _templateTypeResolver = templateTypeResolver;
        _extensionsManager = extensionsManager;
        _presetApplier = presetApplier;
        _presetPreviewComposerCreater = presetPreviewComposerCreater;
        _dispatcher = dispatcher;
        _presetsHandler = presetsHandler;
        _imageStorage = imageStorage;
        _templateImageCreator = templateImageCreator;
        // The temporary folder is a relative path named after PresetType.Temporary, so it resolves
        // against the process working directory.
        _temporaryDirectory = fileSystemApi.DirectoryInfo.New(PresetType.Temporary.ToString());
    }


    public INewPresetModel CreateTemplate(string name, string uuid, LazyImageControl? image,
        IDirectoryInfo directoryInfo, int order)
    {
        var preset = _presetItemModelFactory.CreatePresetItem(name, uuid, directoryInfo);

        return CreateTemplateModel(preset, image, directoryInfo, order);
    }

    /// <summary>
    /// This is an explicit interface member, so it can only be called through an
    /// INewTemplateModelFactory reference, not through the concrete factory.
    /// </summary>
    INewPresetModel INewTemplateModelFactory.CreateTemporaryTemplate()
    {
        var preset = _presetItemModelFactory.CreateTemporaryPreset(_temporaryTemplateName, _temporaryDirectory);
        
        // No image and an order of 0 are passed, so the temporary template starts with no picture.
        return CreateTemplateModel(preset, default, _temporaryDirectory, default);
    }

    private NewTemplateModel CreateTemplateModel(INewPresetItemModel preset, LazyImageControl? image,
        IDirectoryInfo directoryInfo,
        int order)
    {
        // The type comes from the folder alone; the preset item plays no part in choosing it.
        var templateType = _templateTypeResolver.GetTypeByDirectory(directoryInfo);
        var translator = GetTranslator(templateType);

        return new NewTemplateModel(preset, image, _templateNotifier, _presetApplier, _presetsHandler, directoryInfo,
            _templateDialog,
            order, templateType, _rightPanelNavigationModel, translator, _extensionsManager, _dispatcher, _templateImageCreator, _presetPreviewComposerCreater);
    }

    /// <summary>
    /// Only External templates use the TemplateTranslator; every other type, Temporary included,
    /// gets the OriginalStringToOriginalTranslator instance.
    /// </summary>
    private ITemplateTranslator GetTranslator(PresetType templateType)
    {
        return templateType switch
        {
            PresetType.External => _templateTranslator,
            _ => _originalTranslator
        };
    }
}
