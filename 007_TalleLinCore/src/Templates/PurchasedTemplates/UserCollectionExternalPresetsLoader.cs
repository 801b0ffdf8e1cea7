/*
 * Lets the user pick an external preset collection through a dialog, then loads it with the
 * inherited collection import. It targets storage's external category and reports loads as
 * external category loads. The constructor passes the deserializer, storage, archiver and settings
 * to the base constructor, and creates the external presets folder. A ConfigsUpdater bound to that
 * folder reads the collection config.
 */
namespace TalleLin.Core.Templates.PurchasedTemplates;

using System.IO.Abstractions;
using System.Threading.Tasks;
using Common.Files.FileSystem;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Models;
using Core.Templates.Deserializing;
using Core.Templates.Dialogs;
using Core.Templates.Factories;
using Core.Templates.Models;
using Core.Templates.PurchasedTemplates.ConfigDeserializing;
using Core.Templates.Storages;

internal class UserCollectionExternalPresetsLoader :
		PresetsLoaderBase, IExternalPresetsLoader {
	private readonly IPresetDialog _presetDialog;
	private readonly INewTemplateStorage _presetStorage;
	private readonly ITemplateReporter _presetReporter;
	private readonly ConfigsUpdater _configsUpdater;

	public UserCollectionExternalPresetsLoader(IPresetDialog presetDialog,
			ITemplatesDeserializer presetsDeserializer,
			INewTemplateStorage presetStorage,
			ITemplateReporter presetReporter,
			IPathsProvider pathsProvider,
			IFileSystem fileSystem,
			IArchiver archiver,
			IAppSettings appSettings) :
				base(presetsDeserializer, presetStorage, archiver, appSettings) {
		this._presetDialog = presetDialog;
		this._presetStorage = presetStorage;
		this._presetReporter = presetReporter;
		var externalPresetsFolderPath = pathsProvider.GetExternalPresetsFolderPath();
		// Creating the directory also makes sure the folder exists before the ConfigsUpdater is
		// bound to it.
		this._presetsDir = fileSystem.Directory.CreateDirectory(externalPresetsFolderPath);
		this._configsUpdater = new ConfigsUpdater(fileSystem, pathsProvider,
				this._presetsDir);
	}

	public async Task LoadExternalPresetCollectionAsync() {
		// Nothing is loaded when the dialog returns false.
		if (!this._presetDialog.LoadPresetCollectionDialog(out var presetCollectionPath)) {
			return;
		}

		await this.LoadTemplateCollectionAsync(presetCollectionPath).FreeContext();
	}

	protected override INewTemplateCategoryModel GetCategory() {
		return this._presetStorage.GetExternalCategory();
	}

	protected override void RaiseCategoryLoaded(
			INewTemplateCollectionModel[] collections) {
		this._presetReporter.RaiseExternalCategoryLoaded(collections);
	}

	/// <summary>
	/// Reads the external-format config from the given folder through the ConfigsUpdater.
	/// </summary>
	protected override async Task<ExternalConfig> GetConfigAsync(
			IDirectoryInfo directory) {
		var config = await this._configsUpdater.GetExternalConfig(directory)
				.FreeContext();
		return config;
	}
}
