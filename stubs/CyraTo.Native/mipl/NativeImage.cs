// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/CyraTo.
namespace mipl
{
    /// <summary>
    /// An engine image (three float channels). It starts with the NativeImageBase header, so a
    /// pointer to it may be read as a NativeImageBase pointer.
    /// </summary>
    public unsafe struct NativeImage
    {
        public NativeImageBase Image;

        /// <summary>
        /// The pointers below point into the image itself, which lives in unmanaged memory.
        /// </summary>
        public int* GetWidthPtr()
        {
            fixed (int* width = &Image.Width)
                return width;
        }

        public int* GetHeightPtr()
        {
            fixed (int* height = &Image.Height)
                return height;
        }

        public ulong* GetDataSizePtr()
        {
            fixed (ulong* dataSize = &Image.DataSize)
                return dataSize;
        }
    }
}
