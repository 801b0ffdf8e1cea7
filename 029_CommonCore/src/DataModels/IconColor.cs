namespace Common.Core.DataModels
{
    /// <summary>
    /// Where an icon stands in a list that is coloured from an upper colour down to a lower one:
    /// its index among the list's count.
    /// </summary>
    public class IconColor
    {
        public string UpperColor { get; set; }

        public string LowerColor { get; set; }

        public int TotalCount { get; set; }

        public int Index { get; set; }
    }
}
