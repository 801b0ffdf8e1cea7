namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// Three overloads: id and name, id alone, or neither.
    /// </summary>
    public interface IFiltersGroupFactory
    {
        IFiltersGroupDTO CreateFiltersGroupDTO(uint id);

        IFiltersGroupDTO CreateFiltersGroupDTO(uint id, string name);

        IFiltersGroupDTO CreateFiltersGroupDTO();
    }
}
