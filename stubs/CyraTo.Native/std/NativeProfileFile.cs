// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/CyraTo.
namespace std
{
    /// <summary>
    /// Holds the bytes of a colour profile file in engine memory.
    /// </summary>
    public unsafe struct NativeProfileFile
    {
        public byte* Data;
        public int Length;

        /// <summary>
        /// Frees the bytes and this holder.
        /// </summary>
        public static void del(NativeProfileFile* profile)
        {
            if (profile == null)
                return;

            System.Runtime.InteropServices.NativeMemory.Free(profile->Data);
            System.Runtime.InteropServices.NativeMemory.Free(profile);
        }
    }
}
