namespace FenteNo.Filters.Interfaces
{
    /// <summary>
    /// Filter item, which can be reset
    /// </summary>
    public interface IResettableFilterItem : IFilterItem
    {
        void Reset();
    }
}
