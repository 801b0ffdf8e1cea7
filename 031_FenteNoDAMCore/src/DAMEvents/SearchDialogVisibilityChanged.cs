using Prism.Events;

namespace FenteNo.DAM.Core.DAMEvents
{
    /// <summary>
    /// Published with whether the search dialog is now shown.
    /// </summary>
    public class SearchDialogVisibilityChanged : PubSubEvent<bool>
    {
    }
}
