/*
 * Has a single member, which opens the checklist popup.
 */
namespace FenteNo.DAM.Core.Interfaces.Onboarding
{
    public interface IChecklistService
    {
        void OpenChecklistPopup();
    }
}
