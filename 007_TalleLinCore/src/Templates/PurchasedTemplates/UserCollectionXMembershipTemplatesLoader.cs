/*
 * Imports purchased template collections into a hidden per-application folder and adds them to
 * storage's XMembership category. Configs are read in the purchased format through a
 * ConfigsUpdater bound to that folder. When the licensed user changes, the loader asks the presets
 * provider to reload XMembership templates in the background.
 */
namespace TalleLin.Core.Templates.PurchasedTemplates;

using System.IO;
using System.IO.Abstractions;
using System.Threading.Tasks;
using Common.Files.FileSystem;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Web.Licensing;
using Core.Templates.Deserializing;
using Core.Templates.Factories;
using Core.Templates.Interfaces;
using Core.Templates.Models;
using Core.Templates.PurchasedTemplates.ConfigDeserializing;
using Core.Templates.Storages;

public class UserCollectionXMembershipTemplatesLoader : TemplatesLoaderBase {
	private readonly INewTemplateStorage _templateStorage;
	private readonly ITemplateReporter _templateReporter;
	private readonly IPresetsProvider _templatesProvider;
	private readonly ConfigsUpdater _configsUpdater;

	public UserCollectionXMembershipTemplatesLoader(
			ITemplatesDeserializer templatesDeserializer,
			INewTemplateStorage templateStorage,
			ITemplateReporter templateReporter,
			IPresetsProvider templatesProvider,
			IPathsProvider pathsProvider,
			ILicenseChecker licenseChecker,
			IFileSystem fileSystem,
			IArchiver archiver,
			IAppSettings appSettings) : base(templatesDeserializer, templateStorage, archiver,
					appSettings) {
		this._templateStorage = templateStorage;
		this._templateReporter = templateReporter;
		this._templatesProvider = templatesProvider;
		// The subscription lasts as long as the license checker does; no code here removes it.
		licenseChecker.UserChanged += this.OnUserChanged;

		var externalTemplatesFolderPath = pathsProvider
				.GetXMembershipTemplatesFolderPath();
		// Assigning TemplatesDir here meets the base class's requirement that it is set before any
		// load.
		this.TemplatesDir = fileSystem.Directory.CreateDirectory(externalTemplatesFolderPath);
		// Adds the Hidden attribute while keeping any attributes the folder already has.
		this.TemplatesDir.Attributes |= FileAttributes.Hidden;
		this._configsUpdater = new ConfigsUpdater(fileSystem, pathsProvider,
				this.TemplatesDir);
	}

	protected override INewTemplateCategoryModel GetCategory() {
		return this._templateStorage.GetXMembershipCategory();
	}

	protected override async Task<PurchasedConfig> GetConfigAsync(IDirectoryInfo directory) {
		var config = await this._configsUpdater.GetPurchasedConfig(directory)
				.FreeContext();
		return config;
	}

	protected override void RaiseCategoryLoaded(INewTemplateCollectionModel[] collections) {
		this._templateReporter.RaiseXMembershipCategoryLoaded(collections);
	}

	private void OnUserChanged(string userName) {
		// The reload runs on the thread pool without blocking the event raiser. The returned task
		// is handed to DontAwaitLogError instead of being awaited.
		Task.Run(async () => await this._templatesProvider.ReloadXMembershipAsync().FreeContext())
				.DontAwaitLogError();
	}
}
