/*
 * An empty interface: it declares no members, so implementers need nothing.
 */
namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IFileOverwriteDialog
    {
    }
}
