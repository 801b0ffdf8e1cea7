namespace Common.Localizer.Helpers
{
    /// <summary>
    /// Passed with the translation helper when the translator starts; it holds nothing itself.
    /// </summary>
    public class ResourceHelper
    {
    }
}
