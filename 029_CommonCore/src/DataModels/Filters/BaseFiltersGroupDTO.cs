using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common.Collections.Interfaces;

namespace Common.Core.DataModels.Filters
{
    /// <summary>
    /// A named group of filters, each of which may have sub-filters of its own.
    /// </summary>
    public abstract class BaseFiltersGroupDTO : IFiltersGroupDTO
    {
        public uint ID { get; protected set; }

        public string Name { get; set; }

        public abstract IExtendedReadOnlyCollection<IFilterDTO> Filters { get; }

        public abstract void SetFilters(IList<IFilterDTO> filters);

        public abstract void Remove(IFilterDTO filterDto);

        public abstract void RemoveAt(int index);

        public abstract void Insert(int index, IFilterDTO newFilter);

        public abstract void Add(IFilterDTO filter);

        /// <summary>
        /// True when an effect that passes the predicate differs from its default.
        /// </summary>
        public abstract bool GetIsAnyFilterChanged(Func<IEffectDTO, bool> filter = null);

        /// <summary>
        /// The group's filters together with all their sub-filters.
        /// </summary>
        protected abstract IEnumerable<IFilterDTO> GetFilters();

        /// <summary>
        /// Every sub-filter below the given filters, at any depth, each one followed by its own.
        /// </summary>
        protected static IEnumerable<IFilterDTO> SelectSubFiltersRecursive(IEnumerable<IFilterDTO> filters)
        {
            foreach (IFilterDTO subFilter in filters.Where(filter => filter.SubFilters != null).SelectMany(filter => filter.SubFilters))
            {
                yield return subFilter;

                foreach (IFilterDTO descendant in SelectSubFiltersRecursive(new[] { subFilter }))
                {
                    yield return descendant;
                }
            }
        }
    }
}
