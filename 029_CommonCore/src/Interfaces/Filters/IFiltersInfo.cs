namespace Common.Core.Interfaces.Filters
{
    public interface IFiltersInfo
    {
        void Load();
    }
}
