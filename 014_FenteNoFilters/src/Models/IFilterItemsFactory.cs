/*
 * Returns a list of filter items; no argument selects which ones.
 */
using System.Collections.Generic;
using FenteNo.Filters.Interfaces;

namespace FenteNo.Filters.Models
{
    public interface IFilterItemsFactory
    {
        List<IFilterItem> GetFilterItems();
    }
}
