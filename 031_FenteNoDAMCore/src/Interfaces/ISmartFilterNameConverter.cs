/*
 * Maps a smart filter node model to its name string.
 */
using FenteNo.DAM.Core.Models.Nodes;

namespace FenteNo.DAM.Core.Interfaces
{
    public interface ISmartFilterNameConverter
    {
        string GetName(SmartFilterNodeModel smartFilterModel);
    }
}
