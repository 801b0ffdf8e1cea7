/*
 * Builds on the base main-content model by overriding three loading hooks, for a photo-editor
 * container archive, a preset collection and an assets collection. Each hook forwards its path to
 * one of the loaders injected through the constructor and awaits the result, while all other
 * constructor arguments go to the base class.
 */
using System;
using System.Threading.Tasks;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Settings.Application;
using Common.Web.Interfaces;
using TalleLin.Core.SWPhotoEditorContainer;
using BravoRix.MainContent.Mediators;
using FenteNo.DAM.Core.Containers;
using FenteNo.DAM.Core.Models.MainContent;
using FenteNo.DAM.Infrastructure.Interfaces;
using FenteNo.DAM.Core.Interfaces.Onboarding;
using Unity;

namespace TalleLin.UI.Models;

public class L5MainContentModel : BaseMainContentModel
{
    private readonly IExternalPresetsLoader _externalPresetsLoader;
    private readonly ISWPhotoEditorZipArchiveLoader _zipArchiveLoader;
    private readonly IAssetsLoader _assetsLoader;

    /// <summary>
    /// Set by Unity property injection after the constructor returns, so it is still null inside
    /// the constructor.
    /// </summary>
    [Dependency]
    public DialogMediatorCommandManager DialogCommandManager { get; set; }

    public event Action<bool> HistogramVisibilityChanged;

    /// <summary>
    /// Eight arguments go to the base class; the last three loaders are kept here for the
    /// overrides.
    /// </summary>
    public L5MainContentModel(
        DAMContainer container,
        FenteNo.DAM.Infrastructure.Interfaces.IDAMPathsProvider pathsProvider,
        IPluginManager pluginManager, IPluginHelper pluginHelper,
        IArgumentsProvider argumentsProvider,
        IAppSettings appSettings,
        IExternalPresetsLoader externalPresetsLoader,
        ISWPhotoEditorZipArchiveLoader zipArchiveLoader,
        IAssetsLoader assetsLoader,
        Common.Web.Licensing.ILicenseChecker licenseChecker,
        IOnboardingService onboardingManager
        )
        : base(container, pathsProvider, pluginManager, pluginHelper, argumentsProvider, appSettings, licenseChecker, onboardingManager)
    {
        _externalPresetsLoader = externalPresetsLoader;
        _zipArchiveLoader = zipArchiveLoader;
        _assetsLoader = assetsLoader;
    }

    protected  override async Task LoadSWPhotoEditorContainerAsync(string containerPath)
    {
        await _zipArchiveLoader.LoadAsync(containerPath).FreeContext();
    }

    protected override async Task LoadPresetCollectionAsync(string presetCollectionPath)
    {
        // The injected loader is cast to ITemplatesLoader before use; if the registered
        // implementation does not implement that interface, this throws InvalidCastException.
        await ((ITemplatesLoader)_externalPresetsLoader).LoadTemplateCollectionAsync(presetCollectionPath).KeepContext();
    }

    /// <summary>
    /// Installs the assets found at the given disk path; any exception from the loader propagates
    /// to the caller.
    /// </summary>
    protected override async Task LoadAssetsCollectionAsync(string assetsCollectionPath)
    {
        await _assetsLoader.InstallAssetFromDiskAsync(assetsCollectionPath).KeepContext();
    }
}
