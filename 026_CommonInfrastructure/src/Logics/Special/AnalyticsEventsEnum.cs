namespace Common.Infrastructure.Logics.Special
{
    /// <summary>
    /// The kinds of usage events the program reports.
    /// </summary>
    public enum AnalyticsEventsEnum
    {
        /// <summary>
        /// No member has an explicit value, so each one's number is its position; inserting or
        /// reordering shifts the numbers of every member after it.
        /// </summary>
        AnalyticsDisabled,
        ApplyStudioLight,
        ChangeGalleryPreviewSize,
        PresetUses_NEW,
        DAM_SetRating,
        DAM_SWITCH,
        EndUsingTool,
        ExportData,
        ExportFailed,
        ExportMultipleImages,
        FacesGroup,
        FiltersEffectOpen,
        Menu,
        ModelCombobox,
        ModelItemMode,
        ModelProfileRaw,
        PresetSelected,
        QUICK_COMPARE,
        SetSortings,
        SPLIT_COMPARE,
        SingleJpgExportToDisk,
        TextureUsed,
        UseGPU,
        UseHiRes,
        ValuesChanged,
        UsePreset,
        CLOSE_PRESENT,
        UserQualification,
        UserQualificationStarted,
        FinishStepTooltip,
        AllStepsCompletedTooltipAppearance,
        Uncategorized,
        CreateMaskToolPress,
        AI_Try_More_Presets,
        DoneButtonCloneStamp,
        EditErase,
        TalkingData_Masking,
        Entered_Info_submenu,
        Help_Submenu_item_clicked
    }
}
