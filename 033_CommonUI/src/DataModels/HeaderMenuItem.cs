namespace Common.UI.DataModels
{
    /// <summary>
    /// A caption inside a menu that heads the items below it and runs nothing.
    /// </summary>
    public class HeaderMenuItem : SelectableMenuItem
    {
        public HeaderMenuItem(string name)
            : base(name)
        {
        }
    }
}
