using System.ComponentModel;
using System.Globalization;
using Common.UI.DataModels;
using Common.UI.Interfaces.MenuItems;
using FenteNo.DAM.Gallery.Helpers;
using FenteNo.DAM.Gallery.MenuItems.GalleryHeader.Sorting;
using FenteNo.DAM.Infrastructure.DataModels;
using FenteNo.DAM.Infrastructure.Enums;
using Xunit;

namespace Aperty.Tests;

/// <summary>
/// The gallery header's date interval and its sort menu.
/// </summary>
public class GalleryTests
{
    private static void Click(ICommonMenuItem item) => ((SelectableMenuItem)item).Command.Execute(item);

    [Fact]
    public void TheDateIntervalNamesOneMonthOnceAndElseBothEnds()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            var formatter = new DateIntervalFormatter();

            Assert.Equal("Mar 2021", formatter.Format(new DateTime(2021, 3, 3), new DateTime(2021, 3, 28)));
            Assert.Equal("Mar 2021 - Mar 2022", formatter.Format(new DateTime(2021, 3, 3), new DateTime(2022, 3, 3)));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void TheSortMenuTellsTheChosenSortAndChecksTheNodesOwn()
    {
        var menu = new DefaultSortSettingsMenuItems();
        var changes = new List<SortSettingsDataModel>();
        menu.SortSettingsChanged += changes.Add;

        menu.SetSortSettings(new SortSettingsDataModel(SortTypeEnum.CaptureTime, ListSortDirection.Descending));
        Click(menu.Single(item => Equals(item.ItemData, SortTypeEnum.FileName)));

        Assert.DoesNotContain(menu, item => item.ItemData is SortTypeEnum.Undefined or SortTypeEnum.Distance);
        Assert.Equal((SortTypeEnum.FileName, ListSortDirection.Descending), (changes.Last().SortType, changes.Last().SortDirection));
        Assert.Equal(new object[] { SortTypeEnum.FileName, ListSortDirection.Descending }, menu.Where(item => item.IsChecked).Select(item => item.ItemData));
    }
}
