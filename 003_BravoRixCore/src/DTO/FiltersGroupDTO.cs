/*
 * Holds a group's filters in a SortedFilters collection and answers whether any effect anywhere in
 * the filter tree, including nested sub-filters, reports a change. SetFilters builds a new
 * collection, so a reference taken earlier from Filters still points to the old one.
 */
namespace BravoRix.Core.DTO;

using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Core.DataModels.Filters;
using Common.Infrastructure.Extensions;
using BravoRix.Core.Helpers;

public class FiltersGroupDTO : BaseFiltersGroupDTO
{
    private SortedFilters<IFilterDTO> _filters;

    public override IExtendedReadOnlyCollection<IFilterDTO> Filters => _filters;


    public FiltersGroupDTO(uint id) : this() => this.ID = id;

    public FiltersGroupDTO() => _filters = new();


    public override void SetFilters(IList<IFilterDTO> filters) => _filters = new SortedFilters<IFilterDTO>(filters);

    public override void Remove(IFilterDTO filterDto) => _filters.Remove(filterDto);

    public override void RemoveAt(int index) => _filters.RemoveAt(index);

    public override void Insert(int index, IFilterDTO newFilter) => _filters.Insert(newFilter);

    public override void Add(IFilterDTO filter) => _filters.Add(filter);

    protected override IEnumerable<IFilterDTO> GetFilters() => this.Filters.Concat(SelectSubFiltersRecursive(this.Filters));

    public override bool GetIsAnyFilterChanged(Func<IEffectDTO, bool> filter = null) => IsAnySubFilterChanged(this.Filters.ToList(), filter);

    /// <summary>
    /// Walks the tree level by level. Each pass checks every effect on the current level, then
    /// replaces source with all the sub-filters of that level. For example, two top filters with
    /// one child each are checked as a level of two, then as a second level of two.
    /// </summary>
    private static bool IsAnySubFilterChanged(List<IFilterDTO> source, Func<IEffectDTO, bool> filter = null)
    {
        while (source.HasItems())
        {
            // A null predicate admits every effect, and the first changed effect ends the search.
            var effect = source.SelectMany(x => x.Effects).Where(filter ?? (_ => true)).Any(y => y.IsEffectChanged());
            if (effect)
            {
                return true;
            }

            // Filters whose SubFilters is null add nothing to the next level.
            var notEmptySubFilters = source.Where(x => x.SubFilters is not null);
            var subFilters = notEmptySubFilters.SelectMany(x => x.SubFilters);
            source = subFilters.ToList();
        }

        return false;
    }
}
