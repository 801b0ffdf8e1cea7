using System;

namespace Common.UI
{
    /// <summary>
    /// The end of an in-place text edit: the text before it, the text entered and how it ended.
    /// </summary>
    public class EditableTextChangedEventArgs : EventArgs
    {
        public EditableTextChangedEventArgs(string previewsText, string newText, TextChangeReason reason)
        {
            PreviewsText = previewsText;
            NewText = newText;
            Reason = reason;
        }

        public string PreviewsText { get; }

        public string NewText { get; }

        public TextChangeReason Reason { get; }
    }
}
