namespace Common.Core.Enums
{
    /// <summary>
    /// The kinds of parameter groups of an effect; each name is also the key of its groups in the
    /// effects description.
    /// </summary>
    public enum EffectsGroupType
    {
        Spotting,
        Basic,
        Advanced,
        Custom
    }
}
