namespace Common.UI
{
    /// <summary>
    /// How an in-place text edit ended: Done once the edit is confirmed.
    /// </summary>
    public enum TextChangeReason
    {
        Done,
    }
}
