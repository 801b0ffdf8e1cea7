/*
 * Checks several gallery pieces through their public results: the date interval formatter's text,
 * the sort menu's event and checked items, the tile calculator's rows and cell offsets, and the
 * order that ProjectsComparer gives. Each test builds its object directly and shares no state with
 * the others. The one culture change is made and undone inside its own test.
 */
using System.ComponentModel;
using System.Globalization;
using Common.UI.DataModels;
using Common.UI.Interfaces.MenuItems;
using FenteNo.DAM.Gallery.DataModels;
using FenteNo.DAM.Gallery.Helpers;
using FenteNo.DAM.Gallery.MenuItems.GalleryHeader.Sorting;
using FenteNo.DAM.Gallery.ViewModels;
using FenteNo.DAM.Infrastructure.DataModels;
using FenteNo.DAM.Infrastructure.Enums;
using Xunit;

namespace Aperty.Tests;

/// <summary>
/// The gallery header's date interval and its sort menu, the tiles' layout and the projects' order.
/// </summary>
public class GalleryTests
{
    /// <summary>
    /// Runs the item's command with the item as its parameter, as a click would. Every item passed
    /// in must be a SelectableMenuItem, or the cast throws.
    /// </summary>
    private static void Click(ICommonMenuItem item) => ((SelectableMenuItem)item).Command.Execute(item);

    [Fact]
    public void TheDateIntervalNamesOneMonthOnceAndElseBothEnds()
    {
        // Month names come from the current culture, so the test saves it, switches to the
        // invariant culture, and restores it in the finally block even when an assertion fails.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            var formatter = new DateIntervalFormatter();

            // Both dates fall in March 2021, so the month and year are named once.
            Assert.Equal("Mar 2021", formatter.Format(new DateTime(2021, 3, 3), new DateTime(2021, 3, 28)));
            // The same month a year apart has a different year, so both ends are written with a
            // dash between them.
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
        // Collects every SortSettingsChanged, so the list's last element is the newest choice.
        menu.SortSettingsChanged += changes.Add;

        // The sort starts descending by capture time. Clicking file name afterwards must keep the
        // descending direction.
        menu.SetSortSettings(new SortSettingsDataModel(SortTypeEnum.CaptureTime, ListSortDirection.Descending));
        Click(menu.Single(item => Equals(item.ItemData, SortTypeEnum.FileName)));

        Assert.DoesNotContain(menu, item => item.ItemData is SortTypeEnum.Undefined or SortTypeEnum.Distance);
        Assert.Equal((SortTypeEnum.FileName, ListSortDirection.Descending), (changes.Last().SortType, changes.Last().SortDirection));
        // Exactly two items end up checked: the chosen sort type and the direction, in menu order.
        Assert.Equal(new object[] { SortTypeEnum.FileName, ListSortDirection.Descending }, menu.Where(item => item.IsChecked).Select(item => item.ItemData));
    }

    [Fact]
    public void TilesFillRowsOfTheWidthLessItsMarginsAndTheStripeSpacesCellsEvenly()
    {
        var calculator = new TilePanelCalculator();

        // A width of 807 with 5 items at 4 per row gives two rows, and the second row holds the
        // one leftover item.
        List<TiledSizesRow> rows = calculator.GetLayout(807, 5, 4);

        // Rows are 248 high and the second starts at 250, so rows are 2 apart. Cells step 200
        // across the row and are 198 wide, so four of them span 800 of the 807.
        Assert.Equal(new[] { (0.0, 248.0, 4), (250.0, 248.0, 1) }, rows.Select(row => (row.VerticalOffset, row.Height, row.ItemsSizes.Count)));
        Assert.Equal(new[] { 0.0, 200, 400, 600 }, rows[0].ItemsSizes.Select(cell => cell.HorizontalOffset));
        Assert.Equal(198, rows[0].ItemsSizes[0].Width);
        // With no items there is still one row, of infinite height, with a single cell as wide as
        // the whole width.
        TiledSizesRow empty = Assert.Single(calculator.GetLayout(100, 0, 4));
        Assert.Equal((double.PositiveInfinity, 100.0), (empty.Height, Assert.Single(empty.ItemsSizes).Width));
        Assert.Equal(new[] { 0.0, 68, 136 }, calculator.GetLayout(3).ItemsSizes.Select(cell => cell.HorizontalOffset));
        // A 500-high screen divided by 98-high rows is about 5.1, which gives 5 rows.
        Assert.Equal(5, TilePanelCalculator.GetCountRowsInScreen(500, 98));
    }

    /// <summary>
    /// A ProjectViewModel whose last edit date the test sets, so the comparer can be fed known
    /// years.
    /// </summary>
    private sealed class EditedProject : ProjectViewModel
    {
        private EditedProject()
            : base(null, null)
        {
        }

        public DateTime Edited { get; private set; }

        public override DateTime LastEditDate => Edited;

        /// <summary>
        /// Made without its constructor, which loads the previews' WPF images.
        /// </summary>
        public static EditedProject At(int year)
        {
            // GetUninitializedObject runs no constructor at all, neither this private one nor the
            // base one. Fields keep their defaults, and only Edited is set.
            var project = (EditedProject)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(EditedProject));
            project.Edited = new DateTime(year, 1, 1);
            return project;
        }
    }

    [Fact]
    public void ProjectsAreListedNewestEditedFirst()
    {
        var projects = new List<ProjectViewModel> { EditedProject.At(2020), EditedProject.At(2023), EditedProject.At(2021) };

        // The projects go in as 2020, 2023, 2021, and the comparer must put the latest
        // LastEditDate first.
        projects.Sort(new ProjectsComparer());

        Assert.Equal(new[] { 2023, 2021, 2020 }, projects.Select(project => project.LastEditDate.Year));
    }
}
