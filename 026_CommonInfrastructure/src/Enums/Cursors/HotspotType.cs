namespace Common.Infrastructure.Enums.Cursors
{
    /// <summary>
    /// Where a brush cursor's active point is, by the tool and mode it is drawn for.
    /// </summary>
    public enum HotspotType
    {
        Default,
        AdjusmentsBrushDrawMode,
        AdjusmentsBrushEraseMode
    }
}
