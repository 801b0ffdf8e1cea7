namespace CyraTo
{
    /// <summary>
    /// The kind of an effect parameter's optional data. 0 means none of these.
    /// </summary>
    public enum OptionalDataEnum
    {
        ArrayReal = 1,
        String,
        ArrayParameter
    }
}
