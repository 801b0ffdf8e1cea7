namespace Common.Settings
{
    public interface ICommonSettings
    {
        bool IsRawExifDataUpdated { get; set; }
    }
}
