namespace Common.Core.Interfaces.ImageView
{
    /// <summary>
    /// The brush cursor drawn over the image view.
    /// </summary>
    public interface IBrushViewModel
    {
    }
}
