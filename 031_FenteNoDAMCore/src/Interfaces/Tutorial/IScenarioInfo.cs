using System.Collections.Generic;

namespace FenteNo.DAM.Core.Interfaces.Tutorial
{
    /// <summary>
    /// A tutorial's image as copied for the catalog, with its saved edit and that edit's
    /// resources.
    /// </summary>
    public interface IScenarioInfo
    {
        string ImageFile { get; }

        int Id { get; }

        string ImageFileState { get; }

        IEnumerable<string> StateResources { get; }
    }
}
