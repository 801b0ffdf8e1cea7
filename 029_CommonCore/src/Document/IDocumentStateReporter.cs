using System;
using System.Threading.Tasks;
using Common.Core.Interfaces;

namespace Common.Core.Document
{
    /// <summary>
    /// Tells listeners when a new image document starts loading, handing them the load's task.
    /// </summary>
    public interface IDocumentStateReporter
    {
        event Action<Task<IImageDocument>> NewLoadStarted;
    }
}
