/*
 * Checks the path providers, the backup interval mapping, the bounded recent list and the enum
 * description list. Each is built directly, with its expected values spelled out in the asserts.
 */
using FenteNo.DAM.Infrastructure.Common;
using FenteNo.DAM.Infrastructure.Enums;
using FenteNo.DAM.Infrastructure.Helpers;
using TalleLin.Core.Providers;
using Xunit;

namespace Aperty.Tests;

public class InfrastructureTests
{
    [Fact]
    public void CatalogCacheAndStatePathsFollowTheOpenCatalog()
    {
        var paths = new L5PathsProvider("Aperty");
        string catalog = Path.Combine(Path.GetTempPath(), "catalogs", "Main.catalog");

        // With no catalog set, the catalog-based cache folder cannot be resolved, and the call
        // throws NullReferenceException.
        Assert.Throws<NullReferenceException>(() => paths.GetCacheFolderPath());
        paths.CatalogPathsProvider.SetCatalogFilePath(catalog);

        // Once a catalog is set, the cache folder is CacheDocuments beside the catalog file.
        Assert.Equal(Path.Combine(Path.GetDirectoryName(catalog)!, "CacheDocuments"), paths.GetCacheFolderPath());
        Assert.EndsWith(Path.Combine("Aperty", "StateSettings.xml"), paths.GetStateSettingsFilePath());
        Assert.EndsWith(Path.Combine("Aperty", "Data", "black_list.dat"), paths.GetBlackListFilePath());
    }

    [Fact]
    public void ClearedCatalogKeepsItsFolderForTheTryGetterOnly()
    {
        var provider = new DAMCatalogPathsProvider();
        provider.SetCatalogFilePath(Path.Combine("root", "a.catalog"));
        // Clearing with null still leaves the try-getter answering the last folder, root. The
        // plain getter throws instead.
        provider.SetCatalogFilePath(null);

        Assert.True(provider.TryGetCurrentCatalogFolderPath(out string folder));
        Assert.Equal("root", folder);
        Assert.Throws<NullReferenceException>(() => provider.GetCurrentCatalogFolderPath());
    }

    [Fact]
    public void PluginCacheLivesUnderAppDataWithoutACatalog()
    {
        var paths = new PluginPathsProvider("Aperty");

        Assert.Equal(Path.Combine(paths.GetSystemAppDataFolderPath(), "Aperty", "PluginCache"), paths.GetCacheFolderPath());
    }

    [Theory]
    [InlineData(BackupFrequencyEnum.OncePerSession, 0)]
    [InlineData(BackupFrequencyEnum.Rarely, 60)]
    [InlineData(BackupFrequencyEnum.Normal, 20)]
    [InlineData(BackupFrequencyEnum.Often, 5)]
    public void BackupFrequencyMapsToItsInterval(BackupFrequencyEnum frequency, int minutes)
    {
        // OncePerSession maps to a zero interval, and the other three map to 60, 20 and 5 minutes.
        Assert.Equal(TimeSpan.FromMinutes(minutes), BackupFrequencyEnumHelper.GetBackupInterval(frequency));
    }

    [Fact]
    public void RecentListMovesRepeatsToTheEndAndKeepsTheLimit()
    {
        // With capacity 3: a, b, c fill the list. A repeated a moves to the end (b, c, a). Adding
        // d overflows the limit and drops the oldest, b, leaving c, a, d.
        var list = new UniqueConcurrentList<string>(3);
        foreach (string item in new[] { "a", "b", "c", "a", "d" })
        {
            list.Add(item);
        }

        Assert.Equal(new[] { "c", "a", "d" }, list.ToList());
    }

    [Fact]
    public void EnumDescriptionsAreListedInOrder()
    {
        var items = EnumDescriptionHelper<BackupFrequencyEnum>.ToObservable();

        // The descriptions are compared as a sequence, so both the text and the order must match.
        Assert.Equal(new[] { "Once per session", "Once per 60m", "Once per 20m", "Once per 5m" }, items.Select(x => x.Value));
    }
}
