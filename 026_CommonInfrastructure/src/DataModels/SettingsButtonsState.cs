namespace Common.Infrastructure.DataModels
{
    /// <summary>
    /// What the bottom settings bar lets the user press; the bar's state manager writes it for the
    /// module navigated to, and the bar's model reads it to enable its commands.
    /// </summary>
    public class SettingsButtonsState
    {
        public bool IsOnboardingMode { get; set; }

        public bool IsEnabledQuickCompare { get; set; }

        public bool IsEnabledSplitCompare { get; set; }

        public bool IsEnabledZoom { get; set; }

        public bool IsEnableZoomIn { get; set; }

        public bool IsEnableZoomOut { get; set; }
    }
}
