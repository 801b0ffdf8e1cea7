namespace TalleLin.Core.Effects
{
    /// <summary>
    /// All is the first member, so it is the default value of the enum.
    /// </summary>
    public enum LayerType
    {
        /// <summary>
        /// Все
        /// </summary>
        All,

        /// <summary>
        /// The base layer's tools
        /// </summary>
        Base,

        /// <summary>
        /// Настройка
        /// </summary>
        Adjustment,

        /// <summary>
        /// Ретушь
        /// </summary>
        Retouch,

        /// <summary>
        /// Пластика
        /// </summary>
        Reshape
    }
}
