using Common.Infrastructure.Enums.Dialogs;

namespace Common.Infrastructure.DataModels.Dialogs
{
    /// <summary>
    /// What a message box shows: its title, text and buttons.
    /// </summary>
    public class MessageBoxInfo
    {
        public MessageBoxInfo(string title, string message, CustomMessageBoxButton buttons)
        {
            Title = title;
            Message = message;
            Buttons = buttons;
        }

        public string Title { get; }

        public string Message { get; }

        public CustomMessageBoxButton Buttons { get; set; }

        /// <summary>
        /// The caption of the confirming button, in place of the buttons' own.
        /// </summary>
        public string YesButtonText { get; set; }

        /// <summary>
        /// The caption of the OK button, in place of the buttons' own.
        /// </summary>
        public string OkButtonText { get; set; }

        /// <summary>
        /// The caption of the declining button, in place of the buttons' own.
        /// </summary>
        public string NoButtonText { get; set; }

        /// <summary>
        /// The caption of the cancelling button, in place of the buttons' own.
        /// </summary>
        public string CancelButtonText { get; set; }

        /// <summary>
        /// Shows the confirming button in red, for an answer that destroys something.
        /// </summary>
        public bool IsYesButtonRed { get; set; }
    }
}
