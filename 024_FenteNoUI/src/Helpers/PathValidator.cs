namespace FenteNo.UI.Helpers
{
    /// <summary>
    /// Holds no state or members.
    /// </summary>
    public class PathValidator
    {
        public PathValidator()
        {
        }
    }
}
