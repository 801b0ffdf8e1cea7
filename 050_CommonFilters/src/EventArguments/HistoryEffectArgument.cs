namespace Common.Filters.EventArguments
{
    /// <summary>
    /// A user's change of a slider for the history: the parameter, its history key
    /// ("value;effect;param"), the value shown, the value before and after, and whether the change
    /// came from leaving the slider's edit box.
    /// </summary>
    public class HistoryEffectArgument
    {
        public HistoryEffectArgument(string paramName, string historyValue, double currentValue, double oldValue, double newValue,
            bool isUnselect = false)
        {
            ParamName = paramName;
            HistoryValue = historyValue;
            CurrentValue = currentValue;
            OldValue = oldValue;
            NewValue = newValue;
            IsUnselect = isUnselect;
        }

        public string ParamName { get; }

        public string HistoryValue { get; }

        public double CurrentValue { get; }

        public double OldValue { get; }

        public double NewValue { get; }

        public bool IsUnselect { get; }
    }
}
