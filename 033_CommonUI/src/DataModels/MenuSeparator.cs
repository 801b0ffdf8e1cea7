namespace Common.UI.DataModels
{
    /// <summary>
    /// The line between two groups of a menu.
    /// </summary>
    public class MenuSeparator : SelectableMenuItem
    {
        public MenuSeparator()
            : base(string.Empty)
        {
        }
    }
}
