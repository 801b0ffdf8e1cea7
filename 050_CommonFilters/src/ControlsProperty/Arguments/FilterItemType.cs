namespace Common.Filters.ControlsProperty.Arguments
{
    /// <summary>
    /// The kind of control an item of a filter's panel is.
    /// </summary>
    public enum FilterItemType
    {
        Slider
    }
}
