using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FenteNo.DAM.Core.Interfaces.Tutorial
{
    /// <summary>
    /// A tutorial: its image, the image's saved edit, and its hints.
    /// </summary>
    public interface IScenarioViewModel
    {
        string Name { get; }

        string ImageFileName { get; }

        string OriginalFileName { get; }

        string ImageFileState { get; }

        int Id { get; }

        IEnumerable<string> StateResources { get; }

        ObservableCollection<IHintViewModel> Hints { get; }

        void HookInterfaceElements();

        void UnHookInterfaceElements();
    }
}
