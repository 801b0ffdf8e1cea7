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

        public CustomMessageBoxButton Buttons { get; }
    }
}
