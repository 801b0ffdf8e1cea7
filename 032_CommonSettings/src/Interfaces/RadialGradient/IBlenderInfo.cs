namespace Common.Settings.Interfaces.RadialGradient
{
    /// <summary>
    /// Settings that blend onto a layer, such as a brush or a radial gradient.
    /// </summary>
    public interface IBlenderInfo
    {
    }
}
