using System;

namespace Common.Infrastructure.DataModels.History
{
    /// <summary>
    /// One history step that sets an effect's optional data (a curve, a texture, a profile): the
    /// data and its description before and after, the step's caption, and a callback that brings
    /// the effect's model and view in line after undo or redo.
    /// </summary>
    public class HistoryEffectOptionalParameter
    {
        private readonly Action<string, object, string> _historyActionCallback;

        public HistoryEffectOptionalParameter(object newValue, object oldValue, string newOptionalDataInfo, string oldOptionalDataInfo,
            Action<string, object, string> historyActionCallback, string actionText)
        {
            NewValue = newValue;
            OldValue = oldValue;
            NewOptionalDataInfo = newOptionalDataInfo;
            OldOptionalDataInfo = oldOptionalDataInfo;
            _historyActionCallback = historyActionCallback;
            Name = actionText;
        }

        public object NewValue { get; }

        public object OldValue { get; }

        public string NewOptionalDataInfo { get; }

        public string OldOptionalDataInfo { get; }

        public string Name { get; }

        /// <summary>
        /// Hands the data now in force for the edit, and its description, to the callback.
        /// </summary>
        public void UpdateDataModelAndView(string editId, object value, string optionalDataInfo)
        {
            _historyActionCallback?.Invoke(editId, value, optionalDataInfo);
        }
    }
}
