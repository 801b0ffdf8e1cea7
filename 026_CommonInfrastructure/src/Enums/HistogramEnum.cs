namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Which channels a histogram shows: red, green and blue together, one of them, or the
    /// brightness of all channels (White).
    /// </summary>
    public enum HistogramEnum
    {
        RGB,
        Red,
        Green,
        Blue,
        White
    }
}
