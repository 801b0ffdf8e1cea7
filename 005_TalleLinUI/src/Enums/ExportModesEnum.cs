/*
 * Names the two export modes, Disk and Email.
 */
namespace TalleLin.UI.Enums;

public enum ExportModesEnum
{
    Disk,
    Email,
}
