namespace CyraTo
{
    /// <summary>
    /// One parameter of an engine effect.
    /// </summary>
    public interface IMiplParameter
    {
        string GetName();

        float GetDefaultValue();
    }
}
