/*
 * Names the four results a reload dialog can return.
 */
namespace FenteNo.MainContent.Enums;

public enum ReloadDialogResultEnum
{
    RemoveCurrentState,
    RemoveAllStates,
    MoveImageToTrash,
    CloseApp,
}
