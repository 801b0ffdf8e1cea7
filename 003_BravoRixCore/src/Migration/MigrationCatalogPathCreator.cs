/*
 * Provides a fixed catalog path for migration results and makes sure the folder that will hold it
 * exists.
 */
using Common.Files.Helpers;
using FenteNo.DAM.Core.Interfaces;
using System.IO;

namespace BravoRix.Core.Migration;
public class MigrationCatalogPathCreator : ICatalogPathCreator
{
	private readonly string _migrationResultNewCatalogPath;
	public MigrationCatalogPathCreator(string migrationResultNewCatalogPath)
	{
		_migrationResultNewCatalogPath = migrationResultNewCatalogPath;
	}

	/// <summary>
	/// The path is returned unchanged, and the task is already complete when returned.
	/// </summary>
	public Task<string> CreateAsync()
	{
		DirectoryOperationsHelper.CreateDirectory(Path.GetDirectoryName(_migrationResultNewCatalogPath));
		return Task.FromResult(_migrationResultNewCatalogPath);
	}
}
