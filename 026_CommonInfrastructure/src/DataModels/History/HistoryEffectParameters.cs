using System;
using System.Collections.Generic;

namespace Common.Infrastructure.DataModels.History
{
    /// <summary>
    /// One history step that sets several effect parameters at once: the values after the step
    /// (effect name, parameter name, engine value) and the values before it, the step's caption,
    /// and a callback that brings the filter's model and view in line after undo or redo.
    /// </summary>
    public class HistoryEffectParameters
    {
        private readonly Action<string, List<Tuple<string, string, float>>> _historyActionCallback;

        public HistoryEffectParameters(List<Tuple<string, string, float>> newParameters,
            List<Tuple<string, string, float>> oldParameters,
            Action<string, List<Tuple<string, string, float>>> historyActionCallback = null,
            string actionText = null)
        {
            NewParameters = newParameters;
            OldParameters = oldParameters;
            _historyActionCallback = historyActionCallback;
            Name = actionText;
        }

        public List<Tuple<string, string, float>> NewParameters { get; }

        public List<Tuple<string, string, float>> OldParameters { get; }

        /// <summary>
        /// The caption of the history step; null when the step has none.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Hands the parameters now in force for the edit to the callback, if one was given.
        /// </summary>
        public void UpdateDataModelAndView(string editId, List<Tuple<string, string, float>> parameters)
        {
            _historyActionCallback?.Invoke(editId, parameters);
        }
    }
}
