namespace Common.Infrastructure.Logics.Special
{
    /// <summary>
    /// The kinds of usage events the program reports.
    /// </summary>
    public enum AnalyticsEventsEnum
    {
        AnalyticsDisabled,
        DAM_SetRating,
        Menu,
        SetSortings,
        UseGPU,
        UseHiRes,
    }
}
