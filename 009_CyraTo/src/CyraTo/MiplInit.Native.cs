using System;
using System.Runtime.InteropServices;
using Common.Infrastructure.Enums;

namespace CyraTo
{
    public partial class MiplInit
    {
        /// <summary>
        /// Kept here so the engine can call it for as long as it runs.
        /// </summary>
        private static GetSentryDelegate _sentryDelegate;

        /// <summary>
        /// Starts the engine with appData\mipl\CacheDir as its cache. Messages the engine wants
        /// logged reach captureSentryMessage as (message, code, fingerprint).
        /// </summary>
        public static unsafe MiplInitErrorCode Initialize(MiplContext context, string appData, Action<string, int, string> captureSentryMessage)
        {
            _sentryDelegate = (message, code, fingerprint) =>
                captureSentryMessage?.Invoke(Marshal.PtrToStringUTF8((IntPtr)message), (int)code, Marshal.PtrToStringUTF8((IntPtr)fingerprint));
            string cacheDirectory = string.IsNullOrEmpty(appData) ? null : GetCacheDirectory(appData);
            return NativeMethods.AimerInitialize(context, cacheDirectory, Marshal.GetFunctionPointerForDelegate(_sentryDelegate));
        }

        public static string GetStateVersionString()
        {
            return NativeMethods.AimerGetStateVersion();
        }

        public static void SetMLRunConfig(ModelRunConfig config)
        {
            NativeMethods.AimerSetMLRunConfig(config);
        }
    }
}
