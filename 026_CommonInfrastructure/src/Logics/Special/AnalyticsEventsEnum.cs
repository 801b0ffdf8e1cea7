namespace Common.Infrastructure.Logics.Special
{
    /// <summary>
    /// The kinds of usage events the program reports.
    /// </summary>
    public enum AnalyticsEventsEnum
    {
        AnalyticsDisabled,
        ApplyStudioLight,
        PresetUses_NEW,
        DAM_SetRating,
        EndUsingTool,
        FacesGroup,
        FiltersEffectOpen,
        Menu,
        ModelCombobox,
        ModelItemMode,
        ModelProfileRaw,
        PresetSelected,
        SetSortings,
        TextureUsed,
        UseGPU,
        UseHiRes,
        ValuesChanged,
    }
}
