/*
 * Declares no members, so an implementing type gains only this interface type.
 */
namespace FenteNo.DAM.Library.Interfaces;

public interface ITreeItemViewModel
{
}
