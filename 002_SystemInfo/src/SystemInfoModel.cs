/*
 * Gathers hardware, OS, display, locale and path details into one text report. It then packs that
 * report with settings files, logs and recent Windows error events into a zip. The view model
 * calls GetInfoAsync first and later passes the returned text back to SaveAllInfoToZipAsync, which
 * writes it as Environment.txt. Both methods push their blocking work onto the thread pool with
 * Task.Run. All files are staged in a fresh folder under the system temp path, zipped, and then
 * the folder is removed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Common.Files.Helpers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.Native.Helpers;
using Common.Native.Models;
using Common.Web.Helpers.Hardware;
using Common.Web.Models;
using TalleLin.Core.Providers;

namespace SystemInfo;

internal class SystemInfoModel
{
	private const string ApplicationName = "Aperty";
	/// <summary>
	/// Caps how many of the newest Application-log error entries go into the zip.
	/// </summary>
	private const int NumberOfEvents = 20;
	private const string EventsLogFileName = "LogEventViewer.errors.txt";

	private readonly FileSystem _fileSystem;
	private readonly IHardwareHelper _hardwareHelper;
	private readonly IPathsProvider _pathProvider;

	internal SystemInfoModel()
	{
		_fileSystem = new FileSystem();
		_hardwareHelper = new HardwareHelper();
		_pathProvider = new L5PathsProvider(ApplicationName);
	}

	internal async Task<string> GetInfoAsync()
	{
		return await Task.Run(() => GetInfo());
	}

	internal async Task SaveAllInfoToZipAsync(string info, string zipName)
	{
		// The temp folder must exist before anything is copied into it, and zipping must come
		// after every file is written. An exception from any step reaches the caller.
		await Task.Run(async () =>
		{
			string appSettingsPath = _pathProvider.GetAppSettingsFolder();
			string tempFolderPath = CreateTempFolder();
			CopyAppSettingsFilesToFolder(appSettingsPath, tempFolderPath);
			await _fileSystem.File.WriteAllTextAsync(tempFolderPath + @"\Environment.txt", info);
			CopyLogsToFolder(appSettingsPath, tempFolderPath);
			await SaveAppEventLogsAsync(tempFolderPath);
			CreateZipFromFolder(zipName, tempFolderPath);
			DirectoryOperationsHelper.SafeDeleteDirectory(tempFolderPath);
		});
	}

	private string GetInfo()
	{
		StringBuilder info = new();
		string hid = _hardwareHelper.GetHID(new HardwareIDGeneratorV3());
		string os = _hardwareHelper.GetWindowsVersion();
		string windowsVersion = _hardwareHelper.GetWindowsBuild();
		string deviceModel = _hardwareHelper.GetDeviceModel();
		string processors = _hardwareHelper.GetProcessorsNames();
		string ram = _hardwareHelper.GetRam();
		string videos = _hardwareHelper.GetVideos();
		string drives = DriveInfoHelper.GetDrivesInfo();
		string resolutions = _hardwareHelper.GetAllResolutions();
		string monitorScale = GetMonitorScale();
		string locale = Thread.CurrentThread.CurrentUICulture.Name;
		string executingFolder = _pathProvider.GetExecutingFolderPath();
		string settingsFolder = _pathProvider.GetAppSettingsFolder();
		string productVersion = GetProductVersion();

		info.AppendLine($"User HID : {hid}");
		info.AppendLine($"Operating system : {os}");
		info.AppendLine($"Operating system version : {windowsVersion}");
		info.AppendLine($"Device model : {deviceModel}");
		info.AppendLine($"Processors : {processors}");
		info.AppendLine($"RAM : {ram}");
		info.AppendLine($"Videos : {videos}");
		info.AppendLine($"Drives : {drives}");
		info.AppendLine($"Locale : {locale}");
		info.AppendLine($"Resolution : {resolutions}");
		info.AppendLine($"Primary display scale : {monitorScale}%");
		info.AppendLine();
		info.AppendLine($"Aperty version : {productVersion}");
		info.AppendLine($"Application folder : {executingFolder}");
		info.AppendLine($"Settings folder : {settingsFolder}");
		return info.ToString();
	}

	private async Task SaveAppEventLogsAsync(string tempFolder)
	{
		try
		{
			using EventLog applicationLog = new("Application");
			// Enumerates the whole log, keeps only error entries and sorts them newest first
			// before taking the cap. The file therefore holds at most NumberOfEvents of the latest
			// errors.
			List<EventLogEntry> errorEntries = applicationLog.Entries.Cast<EventLogEntry>()
				.Where(entry => entry.EntryType == EventLogEntryType.Error)
				.OrderByDescending(entry => entry.TimeGenerated)
				.Take(NumberOfEvents)
				.ToList();

			// No file is written when there are no error entries, so the zip then simply lacks it.
			if (errorEntries.Count > 0)
			{
				string resultFilePath = Path.Combine(tempFolder, EventsLogFileName);
				using StreamWriter writer = _fileSystem.File.CreateText(resultFilePath);
				await writer.WriteLineAsync($"APPLICATION ERROR LOG - Generated: {DateTime.Now}");
				await writer.WriteLineAsync($"Total Errors: {errorEntries.Count}");
				await writer.WriteLineAsync(new string('-', 100));

				foreach (EventLogEntry entry in errorEntries)
				{
					await writer.WriteLineAsync($"Timestamp: {entry.TimeGenerated}");
					await writer.WriteLineAsync("Source: " + entry.Source);
					await writer.WriteLineAsync("Message:");
					await writer.WriteLineAsync(entry.Message);
					await writer.WriteLineAsync(string.Empty);
					await writer.WriteLineAsync(new string('=', 100));
					await writer.WriteLineAsync(string.Empty);
				}
			}
		}
		catch (Exception exception)
		{
			// Failures here are logged and not rethrown, so a missing or unreadable event log
			// doesn't stop the zip from being created.
			Log.Warning("Failed to save application event logs: " + exception.Message, exception);
		}
	}

	private void CreateZipFromFolder(string zipName, string tempFolderPath)
	{
		// ZipFile.CreateFromDirectory throws if the target already exists, so a file the user
		// chose to overwrite is removed first.
		if (_fileSystem.File.Exists(zipName))
		{
			_fileSystem.File.Delete(zipName);
		}

		ZipFile.CreateFromDirectory(tempFolderPath, zipName);
	}

	private static void CopyLogsToFolder(string appSettingsPath, string tempFolderPath)
	{
		// Both log folders are flattened into the temp root with overwrite on. A same-named file
		// from the second folder replaces one from the first.
		FileSystemHelper.DirectoryCopy(appSettingsPath + @"\Logs", tempFolderPath, true);
		FileSystemHelper.DirectoryCopy(appSettingsPath + @"\mipl\Logs", tempFolderPath, true);
	}

	private void CopyAppSettingsFilesToFolder(string appSettingsPath, string tempFolderPath)
	{
		string[] files = DirectoryOperationsHelper.GetDirectoryFiles(appSettingsPath, "*.xml");
		foreach (string filePath in files)
		{
			string file = Path.GetFileName(filePath);
			string destPath = Path.Combine(tempFolderPath, file);
			try
			{
				// Overwrite is on because files are copied by name alone. A copy that fails is
				// logged and the remaining files are still copied.
				_fileSystem.File.Copy(filePath, destPath, true);
			}
			catch (Exception exception)
			{
				Log.Warning(exception.Message);
			}
		}
	}

	private static string CreateTempFolder()
	{
		// GetTempPath ends with a separator, so appending a GUID yields a unique subfolder for
		// each save.
		string tempFolderPath = Path.GetTempPath() + Guid.NewGuid();
		DirectoryOperationsHelper.CreateDirectory(tempFolderPath);
		return tempFolderPath;
	}

	private static string GetMonitorScale()
	{
		// Expresses the primary monitor's DPI as a percentage of MonitorInfo.DefaultDpi. GetInfo
		// prints the result with a trailing percent sign.
		return (MonitorSettingsHelper.GetMonitorDPI() / MonitorInfo.DefaultDpi * 100d).ToString();
	}

	private string GetProductVersion()
	{
		try
		{
			return FileVersionInfo.GetVersionInfo(_pathProvider.GetExecutingFolderPath() + ApplicationName + ".exe")
				.ProductVersion;
		}
		catch (FileNotFoundException exception)
		{
			// Only a missing file becomes a readable placeholder; other errors from reading the
			// version propagate.
			return "Not defined. Couldn't find the file " + exception.Message;
		}
	}
}
