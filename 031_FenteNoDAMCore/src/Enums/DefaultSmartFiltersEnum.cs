using System.ComponentModel;

namespace FenteNo.DAM.Core.Enums
{
    /// <summary>
    /// The catalog's built-in shortcuts, in the order the library shows them; the description is
    /// the shortcut's name.
    /// </summary>
    public enum DefaultSmartFiltersEnum
    {
        [Description("Shortcuts")]
        Favorites,
        [Description("All Photos")]
        AllPhotos,
        [Description("Opened")]
        OpenedFiles,
        [Description("Recent Edits")]
        RecentEdits,
        [Description("Recently Added")]
        RecentAdded,
        [Description("On This Day")]
        OnThisDay,
        [Description("Picked")]
        Picked,
        [Description("Rated")]
        Rated,
        [Description("Unflagged")]
        Unflagged,
        [Description("Tutorial")]
        Tutorial,
        [Description("Lost Edits")]
        LostEdits,
        [Description("Trash")]
        Trash,
        [Description("Search")]
        Search,
        [Description("Single Image Edits")]
        Retouch,
    }
}
