namespace Common.Infrastructure.DataModels
{
    /// <summary>
    /// What the top toolbar shows and lets the user press; the toolbar's state manager writes it
    /// for the module navigated to, and the toolbar model reads it to notify the view.
    /// </summary>
    public class TopBarButtonsState
    {
        public bool IsOnboardingMode { get; set; }

        public bool IsAllButtonEnabled { get; set; }

        public bool IsCropButtonVisible { get; set; }

        public bool IsEnabledCrop { get; set; }

        public bool IsEnabledShare { get; set; }

        public bool IsFullScreenEnabled { get; set; }

        public bool IsSearchButtonVisible { get; set; }

        public bool IsCatalogNavigationEnabled { get; set; }

        public bool IsRightPanelModuleChangeEnabled { get; set; }

        public bool IsLibraryPanelChangeEnabled { get; set; }

        public bool IsPanelsViewButtonVisible { get; set; }

        public bool IsLeftPanelVisible { get; set; }

        public bool IsRightPanelVisible { get; set; }
    }
}
