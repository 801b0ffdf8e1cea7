using System.Security;
using Windows.Data.Xml.Dom;

namespace Common.Notifications
{
    /// <summary>
    /// Builds the content of a system notification: a title line and a text line.
    /// </summary>
    public class NotificationFactory
    {
        public XmlDocument CreateContent(string title, string text)
        {
            var document = new XmlDocument();
            document.LoadXml("<toast><visual><binding template=\"ToastGeneric\">"
                + $"<text>{SecurityElement.Escape(title)}</text><text>{SecurityElement.Escape(text)}</text>"
                + "</binding></visual></toast>");
            return document;
        }
    }
}
