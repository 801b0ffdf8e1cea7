namespace Common.Core.Interfaces.Filters
{
    public interface IFiltersGroupDTO
    {
        /// <summary>
        /// Name is the only member, and it can be set.
        /// </summary>
        string Name { get; set; }
    }
}
