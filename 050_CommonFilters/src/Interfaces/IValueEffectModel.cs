namespace Common.Filters.Interfaces
{
    /// <summary>
    /// An effect that holds a value of its own type, with a default, that the user can set.
    /// </summary>
    public interface IValueEffectModel<T> : IEffectModel
    {
        T Value { get; }

        T DefaultValue { get; }

        void UpdateValue(T value, bool saveToHistory = true, bool clearCache = false);
    }
}
