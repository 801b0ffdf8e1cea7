/*
 * Imports a template collection archive into a directory under TemplatesDir. The archive is
 * extracted to a temporary directory and its config is read. The config's identifier is validated
 * as a single folder name, and a new folder with that name is created. The extracted subfolders
 * are moved into that folder. GUID-named collection folders that hold new templates are then
 * deserialized, added to the derived class's category and announced. Derived classes supply the
 * category, the config reader and the load event, and must set TemplatesDir before loading.
 */
namespace TalleLin.Core.Templates.PurchasedTemplates;

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using Common.Files.FileSystem;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Logics.Loggers;
using Core.Templates.Deserializing;
using Core.Templates.Models;
using Core.Templates.PurchasedTemplates.ConfigDeserializing;
using Core.Templates.Storages;

public abstract class TemplatesLoaderBase : ITemplatesLoader {
	private readonly ITemplatesDeserializer _templatesDeserializer;
	private readonly INewTemplateStorage _templateStorage;
	private readonly string _templateSearchPattern;
	private readonly IArchiver _archiver;

	protected TemplatesLoaderBase(
			ITemplatesDeserializer templatesDeserializer,
			INewTemplateStorage templateStorage,
			IArchiver archiver,
			IAppSettings appSettings) {
		this._templatesDeserializer = templatesDeserializer;
		this._templateStorage = templateStorage;
		// The pattern matches any directory name ending in the configured extension;
		// CanAddCollection uses it to find template subfolders.
		this._templateSearchPattern = "*" + appSettings.TemplateExtension;
		this._archiver = archiver;
	}

	/// <summary>
	/// Set by derived constructors; every load path depends on it being non-null.
	/// </summary>
	protected IDirectoryInfo TemplatesDir;

	public async Task<string> LoadTemplateCollectionAsync(string templateCollectionPath) {
		// Clears empty leftover subfolders before importing, so the "already exists" check in
		// TryCreateSubdirectory is not blocked by an empty folder.
		DirectoryInfoExtensions.SafeDeleteEmptySubDirectories(this.TemplatesDir);
		return await this.LoadTemplatesAsync(templateCollectionPath)
				.FreeContext();
	}

	public async Task<string> LoadTemplatesAsync(string templateCollectionPath) {
		// The temporary extraction directory is disposed when the method returns, after its
		// subfolders have been moved out.
		using var disposableDirectory = this._archiver
				.ExtractToTempDirectory(templateCollectionPath);
		var rootDir = disposableDirectory.DirectoryInfo;
		// The empty-GUID string is the result on every failure that happens before the identifier
		// is accepted.
		var uid = Guid.Empty.ToString();
		if (rootDir == null || !rootDir.Exists) {
			Log.Warning($"LoadPreset. Could not extract " +
					$"{templateCollectionPath} to temp folder");
			return uid;
		}

		var config = await this.GetConfigAsync(rootDir);
		if (config == null) {
			Log.Warning($"LoadPreset. Collection config not valid or not exist in " +
					$"{rootDir.FullName}");
			return uid;
		}

		var guid = config.Identifier;
		// Rejects identifiers that would resolve outside TemplatesDir or deeper than one level
		// below it.
		if (!IsChildDirectoryName(this.TemplatesDir, guid)) {
			Log.Warning($"LoadPreset. Collection identifier {guid} is not a valid " +
					"folder name");
			return uid;
		}

		// From here on the config identifier is returned, even when the folder already exists or
		// no collection is added.
		uid = guid;
		var categoryDir = TryCreateSubdirectory(this.TemplatesDir, guid);
		if (categoryDir == null) {
			Log.Warning($"Category {guid} GUID exists");
			return uid;
		}

		// Moves only the top-level subfolders of the archive root; loose files in the root stay in
		// the temporary directory.
		rootDir.EnumerateDirectories()
				.ForEachNullSafe(x => x.MoveTo(categoryDir));

		var directories = this.GetCollectionDirectories(categoryDir);
		if (!directories.HasItems()) {
			Log.Warning($"LoadPreset. Preset collection does not exist in " +
					rootDir.FullName + " or exist in Aperty");
			return uid;
		}

		var customPresetCollectionModels = await this.GetCollectionsAsync(directories)
				.ToArrayAsync().FreeContext();
		this.GetCategory().AddChildren(customPresetCollectionModels);
		this.RaiseCategoryLoaded(customPresetCollectionModels);

		return uid;
	}

	/// <summary>
	/// Combines the name with the normalized parent path and resolves it, then requires the
	/// resolved parent to match exactly. For parent C:\T, the name abc gives C:\T\abc, whose parent
	/// matches, so the result is true. The name ..\x gives C:\x and a\b gives C:\T\a\b; neither has
	/// C:\T as its parent, so both are false.
	/// </summary>
	private static bool IsChildDirectoryName(IDirectoryInfo parentDir, string name) {
		if (string.IsNullOrWhiteSpace(name)) {
			return false;
		}

		var parentPath = Path.TrimEndingDirectorySeparator(
				Path.GetFullPath(parentDir.FullName));
		var childPath = Path.TrimEndingDirectorySeparator(
				Path.GetFullPath(Path.Combine(parentPath, name)));
		return string.Equals(Path.GetDirectoryName(childPath), parentPath,
				StringComparison.Ordinal);
	}

	/// <summary>
	/// Returns null when a child with that name already exists, which the caller treats as a
	/// duplicate import.
	/// </summary>
	private static IDirectoryInfo TryCreateSubdirectory(IDirectoryInfo parentDir,
			string subDirName) {
		IDirectoryInfo subDir = null;
		if (parentDir.GetChildDir(subDirName) == null) {
			subDir = parentDir.CreateSubdirectory(subDirName);
		}

		return subDir;
	}

	private async IAsyncEnumerable<INewTemplateCollectionModel> GetCollectionsAsync(
			IEnumerable<IDirectoryInfo> directories) {
		// Collections are deserialized one after another, and each is given order 0.
		foreach (var directory in directories.OrEmptyIfNull()) {
			var collection = await this._templatesDeserializer.GetTemplateCollectionAsync(
					directory, 0).FreeContext();
			yield return collection;
		}
	}

	private IReadOnlyCollection<IDirectoryInfo> GetCollectionDirectories(
			IDirectoryInfo directory) {
		if (directory == null) {
			return null;
		}

		// CanAddCollection has side effects, and ToArray runs the whole filter exactly once.
		return directory
				.EnumerateDirectories()
				.Where(x => x.Name.IsGuid())
				.Where(this.CanAddCollection)
				.WhereNotNull()
				.Where(x => x.Exists)
				.ToArray();
	}

	/// <summary>
	/// A collection already in storage blocks the import unless it is a promo version. In that case
	/// the promo copy is removed from the marketplace category, even if this folder is then
	/// rejected because it has no new templates.
	/// </summary>
	private bool CanAddCollection(IDirectoryInfo directoryInfo) {
		var guid = directoryInfo.Name;
		if (this._templateStorage.TryGetCollection(guid, out var existCollection)) {
			if (existCollection.IsPromoVersion) {
				this._templateStorage.GetMarketplaceCategory().RemoveChild(existCollection);
			} else {
				Log.Info($"LoadPurchasedTemplates. Collection {directoryInfo.Name} " +
					"already exist in Aperty storage");
				return false;
			}
		}

		// Requires at least one template subfolder whose name, without its extension, is a GUID
		// that storage does not already contain.
		return directoryInfo
				.EnumerateDirectories(this._templateSearchPattern, searchOption:
						SearchOption.TopDirectoryOnly)
				.Select(x => Path.GetFileNameWithoutExtension(x.Name))
				.Where(x => x.IsGuid())
				.Where(x => !IsTemplateExistInStorage(x))
				.ToArray()
				.HasItems();
	}

	private bool IsTemplateExistInStorage(string guid) {
		if (this._templateStorage.GetTemplateByGuid(guid) != null) {
			Log.Info($"LoadPurchasedTemplates. Preset {guid} " +
					"already exist in Aperty storage");
			return true;
		}

		return false;
	}

	protected abstract INewTemplateCategoryModel GetCategory();

	protected abstract void RaiseCategoryLoaded(
			INewTemplateCollectionModel[] collections);

	protected abstract Task<PurchasedConfig> GetConfigAsync(IDirectoryInfo directory);
}
