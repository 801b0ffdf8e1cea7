namespace Common.UI
{
    /// <summary>
    /// How an in-place text edit ended: confirmed (Done), or left while text was being entered.
    /// </summary>
    public enum TextChangeReason
    {
        Done,
        Entered,
    }
}
