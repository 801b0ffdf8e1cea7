namespace FenteNo.DAM.Core.Onboarding
{
    /// <summary>
    /// One tip of the onboarding tour; both texts are translation keys.
    /// </summary>
    public class ToolTip
    {
        public ToolTip(string title, string description)
        {
            Title = title;
            Description = description;
        }

        public string Title { get; }

        public string Description { get; }
    }
}
