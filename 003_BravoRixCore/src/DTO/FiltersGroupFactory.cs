/*
 * Creates filter groups of type T by reflection. The id overloads need a T constructor that takes
 * a uint, and the parameterless overload needs a parameterless one.
 */
namespace BravoRix.Core.DTO;

using System;
using Common.Core.Interfaces.Filters;

public class FiltersGroupFactory<T> : IFiltersGroupFactory
    where T : IFiltersGroupDTO
{
    public IFiltersGroupDTO CreateFiltersGroupDTO(uint id) => (T)Activator.CreateInstance(typeof(T), id);

    public IFiltersGroupDTO CreateFiltersGroupDTO(uint id, string name)
    {
        var filtersGroup = this.CreateFiltersGroupDTO(id);
        filtersGroup.Name = name;
        return filtersGroup;
    }

    public IFiltersGroupDTO CreateFiltersGroupDTO() => Activator.CreateInstance<T>();
}
