/*
 * Declares no members, so implementing it only marks a type.
 */
namespace FenteNo.DAM.Core.Interfaces
{
    public interface IDAMStateSettings
    {
    }
}
