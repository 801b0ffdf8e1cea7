namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// The tabs of the right panel (and the tool tabs among them), as the edit panel layout names
    /// them.
    /// </summary>
    public enum ButtonType
    {
        Undefined,
        Default,
        Adjustments,
        Effects,
        Tools,
        Info,
        Crop,
        CropAndRotate,
        DodgeBurn,
        EraseClone,
        HealingTab,
        Shapes,
        BackgroundAndForeground,
        Like,
        Comments
    }
}
