namespace Common.Core.DataModels
{
    /// <summary>
    /// The condition under which an effect parameter is disabled, as a predicate over the other
    /// parameters of its effect; empty when the parameter depends on nothing.
    /// </summary>
    public class EffectDependencies
    {
        public EffectDependencies(string linqPredicate)
        {
            LinqPredicate = linqPredicate;
        }

        public string LinqPredicate { get; }
    }
}
