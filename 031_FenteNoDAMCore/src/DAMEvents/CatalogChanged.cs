using Prism.Events;

namespace FenteNo.DAM.Core.DAMEvents
{
    /// <summary>
    /// Published with the name of the catalog that was opened.
    /// </summary>
    public class CatalogChanged : PubSubEvent<string>
    {
    }
}
