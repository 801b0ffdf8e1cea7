/*
 * Chooses whether an import copies the image files or moves them.
 */
using System.ComponentModel;

namespace FenteNo.DAM.Infrastructure.Enums.Import
{
    public enum ImportImageActionType
    {
        [Description("Copy Images")]
        CopyImages,
        [Description("Move Images")]
        MoveImages
    }
}
