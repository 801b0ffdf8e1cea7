using System;

namespace Common.Infrastructure.DataModels.History
{
    /// <summary>
    /// One history step that sets an effect's value: the shown value before and after, the
    /// engine value before, the step's caption, and a callback that brings the effect's model
    /// and view in line after undo or redo.
    /// </summary>
    public class HistoryEffectParameter
    {
        private readonly Action<string, double> _historyActionCallback;

        public HistoryEffectParameter(double oldVisualValue, double newVisualValue, float oldMiplValue, string actionText,
            Action<string, double> historyActionCallback)
        {
            OldVisualValue = oldVisualValue;
            NewVisualValue = newVisualValue;
            OldMiplValue = oldMiplValue;
            Name = actionText;
            _historyActionCallback = historyActionCallback;
        }

        public double OldVisualValue { get; }

        public double NewVisualValue { get; }

        public float OldMiplValue { get; }

        public string Name { get; }

        /// <summary>
        /// Hands the value now in force for the edit to the callback, if one was given.
        /// </summary>
        public void UpdateDataModelAndView(string editId, double value)
        {
            _historyActionCallback?.Invoke(editId, value);
        }
    }
}
