/*
 * Turns the current editing state of the image composer into a user preset stored under the user
 * templates folder, and registers that preset in the template storage. The async path waits for
 * the composer's PresetCreated event and builds the preset model from the folder and uuid it
 * reports. It then saves the preview image when one is given. The dialog path asks the user for a
 * name and starts creation without waiting for the result. Both paths collect the edit types in
 * use on a background task and send them to analytics.
 */
using Common.Core.Document;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Images;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.ImageProcessing.Layers.Edits;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics.Special;
using Common.Web.Helpers;
using FenteNo.DAM.Core.Helpers;
using TalleLin.Core.Templates.Deserializing.ResourceImages;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.Core.Templates.Models;
using TalleLin.Core.Templates.Storages;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;

namespace TalleLin.Core.Templates.Serializing;

internal class PresetSaver : IPresetSaver
{
	private readonly IFileSystem _fileSystemApi;

	private readonly IDialogCreator _dialogCreator;

	private readonly ITemplateResourceImagesSaver _resourceImagesSaver;

	private readonly IAppSettings _appSettings;

	/// <summary>
	/// Resolved once at construction, so every preset created here goes into the same root folder
	/// for the life of this instance.
	/// </summary>
	private readonly string _userTemplatesFolderPath;

	private readonly IDocumentStateReporter _documentStateReporter;

	private readonly INavigationManager _navigationManager;

	private readonly INewTemplateStorage _templateStorage;

	private readonly IImageComposerStorage _composerStorage;

	public PresetSaver(IPathsProvider pathsProvider, IFileSystem fileSystemApi, IDialogCreator dialogCreator, ITemplateResourceImagesSaver resourceImagesSaver, IAppSettings appSettings, IDocumentStateReporter documentStateReporter, INavigationManager navigationManager, INewTemplateStorage templateStorage, IImageComposerStorage composerStorage)
	{
		_dialogCreator = dialogCreator;
		_fileSystemApi = fileSystemApi;
		_resourceImagesSaver = resourceImagesSaver;
		_appSettings = appSettings;
		_documentStateReporter = documentStateReporter;
		_navigationManager = navigationManager;
		_templateStorage = templateStorage;
		_composerStorage = composerStorage;
		_userTemplatesFolderPath = pathsProvider.GetUserTemplatesFolderPath();
	}

	/// <summary>
	/// Saves the current edit as a user preset under a name that no stored preset has, with the
	/// image given; null when no image is open.
	/// </summary>
	public async Task<INewPresetModel?> SaveNewUserTemplateAsync(string name, LazyImageControl lazyImage)
	{
		// Checked against the names of every template already registered in storage, so a
		// requested name that is already taken is replaced by the helper's variant.
		string uniqueName = UniqueNamingHelper.GetUniqueName(name, GetTemplateNames());
		// Brush mode is left before the composer is read, so the preset is taken from the
		// composer's state after brush mode has ended.
		await _navigationManager.ExitBrushModeAsync().KeepContext();
		IImageComposer composer = _composerStorage.CurrentImageComposer;
		if (composer == null)
		{
			return null;
		}

		// RunContinuationsAsynchronously keeps the code after the await from running inline inside
		// the composer's event raise.
		var created = new TaskCompletionSource<PresetInfo>(TaskCreationOptions.RunContinuationsAsynchronously);
		Action<PresetInfo> onCreated = info => created.TrySetResult(info);
		composer.PresetCreated += onCreated;
		PresetInfo presetInfo;
		try
		{
			// The result is only known when the composer raises PresetCreated, so this method
			// completes only after that event fires.
			composer.CreatePreset(new SavePresetSettings(_userTemplatesFolderPath, uniqueName));
			presetInfo = await created.Task.KeepContext();
		}
		finally
		{
			// Unsubscribed in finally so the handler is removed even when CreatePreset throws.
			composer.PresetCreated -= onCreated;
		}

		IDirectoryInfo directory = _fileSystemApi.DirectoryInfo.New(Path.Combine(_userTemplatesFolderPath, presetInfo.Folder));
		// The storage returns an already registered model if this uuid is present; otherwise it
		// creates one with the largest int as its order.
		INewPresetModel template = _templateStorage.CreateTemplate(uniqueName, presetInfo.Uuid, lazyImage, directory, int.MaxValue);
		// With no image the model is still registered and returned, but no image file is written.
		if (lazyImage != null)
		{
			await SaveTemplateAsync(template).KeepContext();
		}

		SendAnalytics();
		return template;
	}

	public void SaveUserTemplate(string name)
	{
		string text = _dialogCreator.GetNewPresetName(UniqueNamingHelper.GetUniqueName(name, GetTemplateNames()));
		if (!string.IsNullOrEmpty(text))
		{
			_navigationManager.ExitBrushModeAsync();
			_composerStorage.CurrentImageComposer.CreatePreset(new SavePresetSettings(_userTemplatesFolderPath, text));
			SendAnalytics();
		}
	}

	public bool CheckCanSaveTemplate(INewPresetModel template)
	{
		return true;
	}

	private async Task<bool> SaveTemplateAsync(INewPresetModel template)
	{
		IDirectoryInfo templateDir = template.Directory;
		// The lazy image is resolved first, and the loaded control is then written into the
		// template's own directory.
		IImageControl imageControl = await template.LazyImage.GetAsync().KeepContext();
		return await _resourceImagesSaver.SaveTemplateImageAsync(imageControl, templateDir).KeepContext();
	}

	private void SendAnalytics()
	{
		// Runs off the caller's thread, and any exception is caught and discarded, so analytics
		// never affects the save result.
		Task.Run(delegate
		{
			try
			{
				IImageComposer composer = _composerStorage?.CurrentImageComposer;
				EditGroupWithPersonalLayersModel[] peopleLayers = composer?.GetPeopleLayers();
				if (peopleLayers != null)
				{
					// For each people group this gathers its personal layers, its people group
					// layers and the composer's base layer. It keeps every edit that is not reset
					// and reduces them to distinct filter type descriptions. For example, if two
					// layers each carry an unreset edit with the same filter type, that
					// description appears once.
					List<string> list = (from layer in peopleLayers.SelectMany((EditGroupWithPersonalLayersModel @group) => @group.PersonalLayers.OrEmptyIfNull().Concat(@group.PeopleGroupLayers?.Values.OrEmptyIfNull()).Concat((composer.BaseLayer != null) ? new ILayerModel[1] { composer.BaseLayer } : Enumerable.Empty<ILayerModel>()))
					where layer != null
					from edit in layer.GetEdits().OrEmptyIfNull()
					where edit != null && !edit.IsReseted
					select edit.FilterType.GetDescription()).Distinct().ToList();
					// Nothing is sent when no layer has an active edit.
					if (list.Any())
					{
						Analytics.Send(AnalyticsEventsEnum.PresetUses_NEW, string.Join(",", list));
					}
				}
			}
			catch
			{
			}
		});
	}

	private IDirectoryInfo CreateTemplateDirectory(string guid)
	{
		// The folder name is the guid followed by the configured template extension, placed under
		// the user templates folder.
		string templatePath = GetTemplatePath(guid, out var folderName);
		if (_fileSystemApi.Directory.Exists(templatePath))
		{
			// An existing folder is never reused; creation stops with an IOException instead.
			throw new IOException("Directory with name " + folderName + " already exist");
		}
		return _fileSystemApi.Directory.CreateDirectory(templatePath);
	}

	private string GetTemplatePath(string guid, out string folderName)
	{
		folderName = GetTemplateFolderName(guid);
		return Path.Combine(_userTemplatesFolderPath, folderName);
	}

	private string GetTemplateFolderName(string guid)
	{
		return guid + _appSettings.TemplateExtension;
	}

	private IEnumerable<string> GetTemplateNames()
	{
		return from x in _templateStorage.GetAllTemplates()
			select x.Name;
	}
}
