namespace Common.ImageProcessing.Base.Parameters
{
    /// <summary>
    /// One parameter of an effect: its name, value, default value and optional data (a texture
    /// path, a curve and the like).
    /// </summary>
    public interface IParameter
    {
        string GetName();

        float GetValue();

        float GetDefaultValue();

        object GetOptionalData();
    }
}
