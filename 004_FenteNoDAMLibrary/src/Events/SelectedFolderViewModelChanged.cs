using FenteNo.DAM.Library.ViewModels;
using Prism.Events;

namespace FenteNo.DAM.Library.Events;

/// <summary>
/// Published with the library tree's node selected now.
/// </summary>
public class SelectedFolderViewModelChanged : PubSubEvent<NodeViewModel>
{
}
