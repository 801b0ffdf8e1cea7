/*
 * Runs the external preset migration, which returns a string, and parses that result into a
 * property-list root dictionary.
 */
using Common.Core.Helpers.Files;
using CyraTo;

namespace BravoRix.Core.Presets;

public class MiplMigrator : IMiplCoreMigrator
{
	public PListNet.Nodes.DictionaryNode MigratePreset(
		string pathToPreset,
		string appVersion)
	{
		return PListHelper.GetRootNodeFromString(
			CyraTo.MiplCoreMigrator.MigratePreset(
				pathToPreset,
				appVersion));
	}
}
