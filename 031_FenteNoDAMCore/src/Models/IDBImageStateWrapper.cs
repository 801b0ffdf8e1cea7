/*
 * Names an image's edit state by hash; DAMImageModel compares these hashes.
 */
namespace FenteNo.DAM.Core.Models
{
    public interface IDBImageStateWrapper
    {
        string Hash { get; }

        bool IsOriginal { get; }
    }
}
