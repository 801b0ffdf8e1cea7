/*
 * Holds how the privacy dialog closed and the user's two consents; both constructors fill the same
 * three read-only properties and differ only in argument order.
 */
using Common.Infrastructure.Enums.Dialogs;

namespace Common.Infrastructure.DataModels.Dialogs
{
    /// <summary>
    /// How the privacy dialog was closed, and what the user agreed to.
    /// </summary>
    public class PrivacyDialogResult
    {
        public PrivacyDialogResult(DialogResult result, bool isPrivacyAllowed, bool isAnalyticsAllowed)
        {
            Result = result;
            IsPrivacyAllowed = isPrivacyAllowed;
            IsAnalyticsAllowed = isAnalyticsAllowed;
        }

        /// <summary>
        /// Forwards to the first constructor: analytics comes first here and last there, so callers
        /// must match the order they call.
        /// </summary>
        public PrivacyDialogResult(bool isAnalyticsAllowed, bool isPrivacyAllowed, DialogResult result)
            : this(result, isPrivacyAllowed, isAnalyticsAllowed)
        {
        }

        public DialogResult Result { get; }

        public bool IsPrivacyAllowed { get; }

        public bool IsAnalyticsAllowed { get; }
    }
}
