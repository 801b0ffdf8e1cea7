namespace FenteNo.Filters
{
    public enum FilterItemMargin
    {
        Default,
        NoMargin,
        /// <summary>
        /// Nested items do not have some margin
        /// </summary>
        NoMarginPermanent,
        Normal,
        Single,
        FullMargin,
    }
}
