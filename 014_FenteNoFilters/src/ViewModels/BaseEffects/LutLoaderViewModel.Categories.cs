using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using Common.UI.Interfaces.MenuItems;
using FenteNo.DAM.Core.Serialization;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// The items of one bought or membership LUT pack: one per LUT folder of the pack whose
    /// config.json names a valid table, in the order the pack's config lists them, or by folder
    /// name when it lists none.
    /// </summary>
    public partial class LutLoaderViewModel
    {
        private List<ICommonMenuItem> GetSubcategoryLutsList(IDirectoryInfo categoryDir, CategoryConfig categoryConfig, bool isXMembership)
        {
            List<IDirectoryInfo> lutDirectories = categoryDir.Exists
                ? categoryDir.EnumerateDirectories().ToList()
                : new List<IDirectoryInfo>();
            IEnumerable<IDirectoryInfo> orderedDirectories;
            if (categoryConfig?.Collections != null)
            {
                orderedDirectories = categoryConfig.Collections
                    .Where(x => !string.IsNullOrEmpty(x))
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .Select(x => lutDirectories.FirstOrDefault(dir => string.Equals(dir.Name, x, StringComparison.OrdinalIgnoreCase)))
                    .Where(x => x != null);
            }
            else
            {
                orderedDirectories = lutDirectories.OrderBy(x => x.Name, StringComparer.OrdinalIgnoreCase);
            }

            return orderedDirectories
                .Select(x => CreateMenuItemFromConfig(x, isXMembership))
                .Where(x => x != null)
                .ToList();
        }
    }
}
