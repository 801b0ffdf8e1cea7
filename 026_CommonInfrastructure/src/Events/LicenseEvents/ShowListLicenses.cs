using Prism.Events;

namespace Common.Infrastructure.Events.LicenseEvents
{
    /// <summary>
    /// Published with the user's token to show the list of the user's licences.
    /// </summary>
    public class ShowListLicenses : PubSubEvent<string>
    {
    }
}
