/*
 * Migrates the preset file at a path, for an app version, into a plist dictionary.
 */
namespace BravoRix.Core.Presets;

using PListNet.Nodes;

public interface IMiplCoreMigrator
{
    DictionaryNode MigratePreset(string pathToPreset, string appVersion);
}
