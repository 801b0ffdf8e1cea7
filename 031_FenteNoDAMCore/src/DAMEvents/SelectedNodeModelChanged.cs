using FenteNo.DAM.Core.Models.Nodes;
using Prism.Events;

namespace FenteNo.DAM.Core.DAMEvents
{
    /// <summary>
    /// Published with the catalog node selected now.
    /// </summary>
    public class SelectedNodeModelChanged : PubSubEvent<CatalogNodeModel>
    {
    }
}
