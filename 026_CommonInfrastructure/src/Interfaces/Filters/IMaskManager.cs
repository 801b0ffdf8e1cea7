namespace Common.Infrastructure.Interfaces.Filters
{
    /// <summary>
    /// The mask of the current edit: fill, invert or clear it, copy it and paste it onto another
    /// edit, and show or hide it over the image.
    /// </summary>
    public interface IMaskManager
    {
        void FillMask();

        void InvertMask();

        void ClearMask();

        void CopyMask();

        void PasteMask();

        bool CanPasteMask();

        void SetShowMask(bool isShow);
    }
}
