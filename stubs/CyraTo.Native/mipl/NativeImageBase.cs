// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/CyraTo.
namespace mipl
{
    /// <summary>
    /// The header every engine image starts with: the size, the channel count, the byte count of
    /// the pixels and the pixels themselves, 32-bit floats row by row.
    /// </summary>
    public unsafe struct NativeImageBase
    {
        public int Width;
        public int Height;
        public int Channels;
        public ulong DataSize;
        public float* Data;
    }
}
