using CyraTo;

namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// A layer's blend mode as the layer interfaces pass it. Callers hand in a MiplBlendMode and
    /// cast the result back to one (an enum, as switch labels need), so this is a holder with
    /// both conversions: an enum cannot be converted to or from an interface. Casting null
    /// throws, like casting an interface that holds no MiplBlendMode.
    /// </summary>
    public sealed class IMiplBlendMode
    {
        private readonly MiplBlendMode _mode;

        private IMiplBlendMode(MiplBlendMode mode)
        {
            _mode = mode;
        }

        public static implicit operator IMiplBlendMode(MiplBlendMode mode) => new IMiplBlendMode(mode);

        public static explicit operator MiplBlendMode(IMiplBlendMode blendMode) => blendMode._mode;
    }
}
