namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// The effects description (EffectsInfo.plist) that the program carries.
    /// </summary>
    public interface IFiltersInfoProvider
    {
        byte[] GetFiltersInfo();
    }
}
