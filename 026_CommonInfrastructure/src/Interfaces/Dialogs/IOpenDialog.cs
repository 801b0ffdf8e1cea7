/*
 * An IDialog that adds FileNames, an array of names beside FileName.
 */
namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IOpenDialog : IDialog
    {
        string[] FileNames { get; }
    }
}
