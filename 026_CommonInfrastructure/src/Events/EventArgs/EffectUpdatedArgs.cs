namespace Common.Infrastructure.Events.EventArgs
{
    /// <summary>
    /// Immutable: both names are set once, in the constructor.
    /// </summary>
    public class EffectUpdatedArgs
    {
        public EffectUpdatedArgs(string effectName, string paramName)
        {
            EffectName = effectName;
            ParamName = paramName;
        }

        public string EffectName { get; }

        public string ParamName { get; }
    }
}
