// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/CyraTo.
namespace std
{
    /// <summary>
    /// Holds a colour profile: its ICC bytes in engine memory.
    /// </summary>
    public unsafe struct NativeColorProfile
    {
        public byte* Data;
        public int Length;

        /// <summary>
        /// Frees the bytes and this holder.
        /// </summary>
        public static void del(NativeColorProfile* profile)
        {
            if (profile == null)
                return;

            System.Runtime.InteropServices.NativeMemory.Free(profile->Data);
            System.Runtime.InteropServices.NativeMemory.Free(profile);
        }
    }
}
